using UnityEngine;

/// <summary>
/// A quadratic Bezier curve through p0 and p2, pulled towards p1.
/// </summary>
public static class Bezier
{
    public static Vector3 GetPoint(Vector3 p0, Vector3 p1, Vector3 p2, float t)
    {
        float r = 1f - t;
        return p0 * (r * r) + p1 * (2f * r * t) + p2 * (t * t);
    }

    /// <summary>
    /// The tangent of the curve at t.
    /// </summary>
    public static Vector3 GetDerivative(Vector3 p0, Vector3 p1, Vector3 p2, float t)
    {
        return (p1 - p0) * (2f * (1f - t)) + (p2 - p1) * (2f * t);
    }
}
