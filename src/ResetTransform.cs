/*
 * Extension methods that set a Transform back to zero position, no rotation and unit scale, either
 * in world space (Reset) or relative to its parent (ResetLocal).
 */
using UnityEngine;

public static class ResetTransform
{
    public static void Reset(this Transform transform)
    {
        transform.ResetPosition();
        transform.ResetRotation();
        transform.ResetScale();
    }
    public static void ResetLocal(this Transform transform)
    {
        transform.ResetLocalPosition();
        transform.ResetLocalRotation();
        transform.ResetLocalScale();
    }
    
    public static void ResetPosition(this Transform transform)
    {
        transform.position = Vector3.zero;
    }
    public static void ResetLocalPosition(this Transform transform)
    {
        transform.localPosition = Vector3.zero;
    }
    public static void ResetRotation(this Transform transform)
    {
        transform.rotation = Quaternion.Euler(0, 0, 0);
    }
    public static void ResetLocalRotation(this Transform transform)
    {
        transform.localRotation = Quaternion.Euler(0, 0, 0);
    }
    public static void ResetLocalScale(this Transform transform)
    {
        transform.localScale = Vector3.one;
    }
    public static void ResetScale(this Transform transform)
    {
        transform.ResetScale(Vector3.one);
    }
    public static void ResetScale(this Transform transform, Vector3 globalScale)
    {
        transform.localScale = Vector3.one;
        // localScale is set to one first, so lossyScale holds only the parents' scale. Dividing
        // the target by it gives the local scale: with a parent scale of 2 and a target of 1,
        // localScale becomes 0.5.
        transform.localScale = new Vector3(globalScale.x / transform.lossyScale.x,
            globalScale.y / transform.lossyScale.y,
            globalScale.z / transform.lossyScale.z);
    }
}
