// Stand-in for UnityEngine's Collider, MeshCollider, RaycastHit and Physics.Raycast, written for this project:
// a ray is tested against the triangles of every active mesh collider in the scene; the nearest hit wins.
using System.Linq;

namespace UnityEngine
{
    public struct RaycastHit
    {
        public Vector3 point { get; set; }
        public float distance { get; set; }
        public Collider collider { get; set; }
        public Transform transform => collider != null ? collider.transform : null;
    }

    public abstract class Collider : Component
    {
        public bool enabled { get; set; } = true;

        /// <summary>The nearest point where the ray meets this collider within maxDistance.</summary>
        public abstract bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance);
    }

    public class MeshCollider : Collider
    {
        private const float Edge = 1e-5f;

        [SerializeField] private Mesh m_Mesh; // serialized, so a copy made by Instantiate keeps its mesh
        public Mesh sharedMesh { get => m_Mesh; set => m_Mesh = value; }

        public override bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
        {
            hitInfo = default;
            if (sharedMesh == null) return false;
            Vector3[] v = sharedMesh.vertices.Select(transform.TransformPoint).ToArray();
            int[] t = sharedMesh.triangles;
            float best = maxDistance;
            bool hit = false;
            for (int i = 0; i + 2 < t.Length; i += 3)
            {
                if (Intersect(ray, v[t[i]], v[t[i + 1]], v[t[i + 2]], out float d) && d <= best)
                {
                    best = d;
                    hit = true;
                }
            }
            if (hit) hitInfo = new RaycastHit { point = ray.GetPoint(best), distance = best, collider = this };
            return hit;
        }

        // Moller-Trumbore: both faces count, as for a mesh collider seen from either side; a hit on a shared edge or
        // corner is kept despite rounding.
        private static bool Intersect(Ray ray, Vector3 a, Vector3 b, Vector3 c, out float distance)
        {
            distance = 0f;
            Vector3 e1 = b - a, e2 = c - a;
            Vector3 p = Vector3.Cross(ray.direction, e2);
            float det = Vector3.Dot(e1, p);
            if (Mathf.Abs(det) < 1e-7f) return false;
            Vector3 s = ray.origin - a;
            float u = Vector3.Dot(s, p) / det;
            if (u < -Edge || u > 1f + Edge) return false;
            Vector3 q = Vector3.Cross(s, e1);
            float w = Vector3.Dot(ray.direction, q) / det;
            if (w < -Edge || u + w > 1f + Edge) return false;
            distance = Vector3.Dot(e2, q) / det;
            return distance >= 0f;
        }
    }

    public static class Physics
    {
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity) => Raycast(ray, out hitInfo, maxDistance, ~0);

        /// <summary>Only colliders on the layers of the mask are hit.</summary>
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            hitInfo = default;
            bool any = false;
            foreach (Collider collider in Object.FindObjectsOfType<Collider>())
            {
                if (collider.enabled && (layerMask & (1 << collider.gameObject.layer)) != 0 && collider.Raycast(ray, out RaycastHit hit, maxDistance) && (!any || hit.distance < hitInfo.distance))
                {
                    hitInfo = hit;
                    any = true;
                }
            }
            return any;
        }

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity)
            => Raycast(new Ray(origin, direction), out hitInfo, maxDistance);
    }
}
