// Stand-in for the Unity engine: Input as the host sets it for each frame, the 2D colliders with
// Physics2D.OverlapCircle, and a Rigidbody that only spins.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public static class Input
    {
        // Host side: the keys down this frame, the keys held this frame, the mouse and its left button.
        public static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>();
        public static readonly HashSet<KeyCode> keysHeld = new HashSet<KeyCode>();
        public static Vector3 mousePosition;
        public static bool mouseButton;
        internal static bool mouseDown, mouseUp;

        public static bool GetKeyDown(KeyCode key) => keysDown.Contains(key);
        public static bool GetKey(KeyCode key) => keysHeld.Contains(key) || keysDown.Contains(key);
        public static bool GetMouseButtonDown(int button) => button == 0 && mouseDown;
    }

    public enum KeyCode
    {
        Space,
        UpArrow,
        DownArrow
    }

    public struct LayerMask
    {
        public int value;

        public static implicit operator int(LayerMask mask) => mask.value;
        public static implicit operator LayerMask(int value) => new LayerMask { value = value };
    }

    public class Collider2D : Component
    {
    }

    public class CircleCollider2D : Collider2D
    {
        public float radius = 0.5f;
    }

    public static class Physics2D
    {
        /// <summary>
        /// The active collider on a layer of the mask that overlaps the circle, the one centred nearest to
        /// the point where several do. Depth is not looked at.
        /// </summary>
        public static Collider2D OverlapCircle(Vector3 point, float radius, int layerMask)
        {
            return Object.FindObjectsOfType<CircleCollider2D>()
                .Where(c => (layerMask & (1 << c.gameObject.layer)) != 0 && Distance(c, point) <= radius + c.radius)
                .OrderBy(c => Distance(c, point))
                .FirstOrDefault();
        }

        static float Distance(Collider2D collider, Vector3 point)
        {
            Vector3 d = collider.transform.position - point;
            return new Vector3(d.x, d.y, 0f).magnitude;
        }
    }

    public enum ForceMode
    {
        Acceleration
    }

    public class Rigidbody : Component
    {
        // The fixed step of the physics.
        const float FixedDeltaTime = 0.02f;

        public Vector3 angularVelocity;
        public float maxAngularVelocity = 7f;

        public void AddRelativeTorque(Vector3 torque, ForceMode mode)
        {
            angularVelocity = angularVelocity + torque * FixedDeltaTime;
            if (angularVelocity.magnitude > maxAngularVelocity)
            {
                angularVelocity = angularVelocity * (maxAngularVelocity / angularVelocity.magnitude);
            }
        }
    }
}
