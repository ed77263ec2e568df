// Stand-in for UnityEngine's BoxCollider, written for this project: the ray is tested against the box's
// bounds, an axis-aligned box around the object's position (rotation is not taken into account).
namespace UnityEngine
{
    public class BoxCollider : Collider
    {
        public Vector3 center { get; set; }
        public Vector3 size { get; set; } = Vector3.one;

        public override bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
        {
            hitInfo = default;
            Vector3 scale = transform.lossyScale;
            Vector3 middle = transform.position + Vector3.Scale(center, scale);
            Vector3 half = Vector3.Scale(size, scale) * 0.5f;
            float near = 0f, far = maxDistance;
            for (int axis = 0; axis < 3; axis++)
            {
                float origin = ray.origin[axis], direction = ray.direction[axis];
                float low = middle[axis] - Mathf.Abs(half[axis]), high = middle[axis] + Mathf.Abs(half[axis]);
                if (Mathf.Abs(direction) < 1e-8f)
                {
                    if (origin < low || origin > high) return false;
                    continue;
                }
                float t1 = (low - origin) / direction, t2 = (high - origin) / direction;
                near = Mathf.Max(near, Mathf.Min(t1, t2));
                far = Mathf.Min(far, Mathf.Max(t1, t2));
                if (near > far) return false;
            }
            hitInfo = new RaycastHit { point = ray.GetPoint(near), distance = near, collider = this };
            return true;
        }
    }
}
