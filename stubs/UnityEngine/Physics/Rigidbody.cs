// Stand-in for Unity's physics parts that the game names: Rigidbody (torque changes the angular velocity, capped
// by maxAngularVelocity; nothing is simulated beyond that), ForceMode, and the 2D colliders (plain switches).
namespace UnityEngine
{
    public enum ForceMode
    {
        Force = 0,
        Acceleration = 5
    }

    public class Rigidbody : Component
    {
        Vector3 _angularVelocity;

        public float maxAngularVelocity { get; set; } = 7f;

        /// <summary>In radians per second, world space.</summary>
        public Vector3 angularVelocity
        {
            get => _angularVelocity;
            set => _angularVelocity = value.magnitude > maxAngularVelocity ? value.normalized * maxAngularVelocity : value;
        }

        /// <summary>Adds a torque given in local space, applied over one physics step (unit inertia).</summary>
        public void AddRelativeTorque(Vector3 torque, ForceMode mode = ForceMode.Force)
        {
            var change = transform.rotation * torque;
            if (mode == ForceMode.Force || mode == ForceMode.Acceleration) change *= Time.fixedDeltaTime;
            angularVelocity += change;
        }
    }

    public class Collider2D : Behaviour
    {
    }

    public class CircleCollider2D : Collider2D
    {
    }
}
