// Stand-in for UnityEngine.Rigidbody, written for this project: only spin. A torque added as an acceleration
// changes the angular velocity at once by torque x frame time, capped at maxAngularVelocity.
namespace UnityEngine
{
    public enum ForceMode
    {
        Force,
        Acceleration,
        Impulse,
        VelocityChange,
    }

    public class Rigidbody : Component
    {
        public float maxAngularVelocity { get; set; } = 7f;
        public Vector3 angularVelocity { get; set; }

        /// <summary>A torque about the body's own axes.</summary>
        public void AddRelativeTorque(Vector3 torque, ForceMode mode = ForceMode.Force)
        {
            Vector3 change = transform.rotation * torque;
            if (mode == ForceMode.Acceleration || mode == ForceMode.Force) change *= Time.deltaTime;
            Vector3 velocity = angularVelocity + change;
            angularVelocity = velocity.magnitude > maxAngularVelocity ? velocity.normalized * maxAngularVelocity : velocity;
        }
    }
}
