/*
 * Reads a two-finger pinch as a signed amount: the sum of both fingers' movement this frame. It is
 * positive when the fingers close in and negative when they spread, optionally inverted. Frames
 * with too little movement, or with fingers not moving roughly opposite, give zero.
 */
using UnityEngine;

public class OppositeDirectionsInput : TouchInput
{
    [SerializeField, Header("Opposite Direction")] private float minimalMovement;
    [SerializeField] private bool invertDelta;
    [SerializeField] private float maxAngle = 0.3f;

    protected override float CalculateDelta()
    {
        if (Input.touchCount != 2)
        {
            return 0;
        }

        Touch t1, t2;
        GetTouches(out t1, out t2);

        if (!ReachedMinimalMovement(t1, t2) || !OppositeDicections(t1, t2))
        {
            return 0;
        }
        Vector2 t1PreviousPosition = t1.position - t1.deltaPosition;
        Vector2 t2PreviousPosition = t2.position - t2.deltaPosition;

        float result = t1.deltaPosition.magnitude + t2.deltaPosition.magnitude;
        // If the distance between the fingers grew since last frame they are spreading, which
        // makes the result negative.
        if((t1PreviousPosition - t2PreviousPosition).magnitude < (t1.position - t2.position).magnitude)
        {
            result *= -1;
        }

        return invertDelta ? -result : result;
    }

    private bool OppositeDicections(Touch left, Touch right)
    {
        // Directions count as opposite when each component of the two unit directions sums to
        // within maxAngle of zero; e.g. (0.96, 0.28) and (-1, 0) pass with the default 0.3.
        return !(left.deltaPosition.normalized.x > -right.deltaPosition.normalized.x + maxAngle ||
                 left.deltaPosition.normalized.x < -right.deltaPosition.normalized.x - maxAngle ||
                 left.deltaPosition.normalized.y > -right.deltaPosition.normalized.y + maxAngle ||
                 left.deltaPosition.normalized.y < -right.deltaPosition.normalized.y - maxAngle);
    }

    private bool ReachedMinimalMovement(Touch left, Touch right)
    {
        return left.deltaPosition.magnitude > minimalMovement || right.deltaPosition.magnitude > minimalMovement;
    }
}
