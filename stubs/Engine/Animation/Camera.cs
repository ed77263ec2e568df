// Stand-in for UnityEngine.Camera, written for this project: nothing is rendered, but a screen point becomes the
// same ray Unity casts, from the camera's transform, field of view (or orthographic size) and the Screen size.
using System;
using System.Linq;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        /// <summary>The first enabled camera, on an active GameObject, tagged "MainCamera".</summary>
        public static Camera main => FindObjectsOfType<Camera>().FirstOrDefault(c => c.CompareTag("MainCamera"));

        [SerializeField] private float m_FieldOfView = 60f;
        [SerializeField] private float m_NearClipPlane = 0.3f;
        [SerializeField] private bool m_Orthographic;
        [SerializeField] private float m_OrthographicSize = 5f;

        /// <summary>Vertical field of view, in degrees.</summary>
        public float fieldOfView { get => m_FieldOfView; set => m_FieldOfView = value; }
        public float nearClipPlane { get => m_NearClipPlane; set => m_NearClipPlane = value; }
        public bool orthographic { get => m_Orthographic; set => m_Orthographic = value; }
        /// <summary>Half the view's height, in world units, when orthographic.</summary>
        public float orthographicSize { get => m_OrthographicSize; set => m_OrthographicSize = value; }

        public int pixelWidth => Screen.width;
        public int pixelHeight => Screen.height;
        public float aspect => pixelHeight == 0 ? 1f : (float)pixelWidth / pixelHeight;

        /// <summary>The ray from the near plane through the screen point (pixels, origin at the bottom left; z ignored).</summary>
        public Ray ScreenPointToRay(Vector3 position)
        {
            float x = pixelWidth == 0 ? 0f : position.x / pixelWidth * 2f - 1f;
            float y = pixelHeight == 0 ? 0f : position.y / pixelHeight * 2f - 1f;
            Quaternion rotation = transform.rotation;
            Vector3 origin = transform.position;
            if (orthographic)
            {
                Vector3 offset = new Vector3(x * orthographicSize * aspect, y * orthographicSize, nearClipPlane);
                return new Ray(origin + rotation * offset, rotation * Vector3.forward);
            }
            float tanHalf = (float)Math.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
            Vector3 direction = new Vector3(x * tanHalf * aspect, y * tanHalf, 1f);
            return new Ray(origin + rotation * (direction * nearClipPlane), rotation * direction);
        }
    }
}
