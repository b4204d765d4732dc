// Stand-in for UnityEngine (Unity engine): written from the game's calls, not Unity's code.
using System;

namespace UnityEngine
{
    public class Physics
    {
        public static Vector3 gravity = new Vector3(0f, -9.81f, 0f);
    }

    // Moved by the Engine each frame: gravity into velocity, velocity into position (unless kinematic).
    public class Rigidbody : Component
    {
        [NonSerialized] internal Vector3 m_Velocity;
        public bool useGravity = true;
        public bool isKinematic;
        public float drag;

        public Vector3 velocity
        {
            get { return m_Velocity; }
            set { m_Velocity = value; }
        }
    }

    // Every collider is a world-space axis-aligned box (its local shape, scaled and rotated, then boxed).
    public class Collider : Component
    {
        internal bool m_Enabled = true;
        public bool isTrigger;

        public Rigidbody attachedRigidbody
        {
            get
            {
                for (Transform t = transform; (object)t != null; t = t.m_Parent)
                {
                    Rigidbody rb = t.m_GameObject.GetComponent<Rigidbody>();
                    if ((object)rb != null) return rb;
                }
                return null;
            }
        }

        internal virtual void LocalBox(out Vector3 center, out Vector3 size)
        {
            center = Vector3.zero;
            size = Vector3.zero;
        }

        public Bounds bounds
        {
            // These bounds are computed whether or not the collider is enabled or its object is
            // active. Unity gives an empty box in those cases.
            get
            {
                Vector3 center, size;
                LocalBox(out center, out size);
                Transform t = transform;
                Vector3 half = Vector3.Scale(size * 0.5f, t.lossyScale);
                Quaternion r = t.rotation;
                Vector3 ax = r * new Vector3(half.x, 0f, 0f);
                Vector3 ay = r * new Vector3(0f, half.y, 0f);
                Vector3 az = r * new Vector3(0f, 0f, half.z);
                Vector3 ext = new Vector3(
                    Math.Abs(ax.x) + Math.Abs(ay.x) + Math.Abs(az.x),
                    Math.Abs(ax.y) + Math.Abs(ay.y) + Math.Abs(az.y),
                    Math.Abs(ax.z) + Math.Abs(ay.z) + Math.Abs(az.z));
                return new Bounds(t.TransformPoint(center), ext * 2f);
            }
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center = Vector3.zero;
        public Vector3 size = Vector3.one;

        internal override void LocalBox(out Vector3 c, out Vector3 s)
        {
            c = center;
            s = size;
        }
    }

    public class SphereCollider : Collider
    {
        public Vector3 center = Vector3.zero;
        public float radius = 0.5f;

        internal override void LocalBox(out Vector3 c, out Vector3 s)
        {
            c = center;
            // This cube is scaled per axis and rotated, so an unevenly scaled or rotated sphere
            // gets a wider box. Unity scales the radius by the largest axis of the scale.
            s = new Vector3(radius * 2f, radius * 2f, radius * 2f);
        }
    }

    public struct LayerMask
    {
        // The project's layers (Unity's built-in ones, then the game's).
        static readonly string[] s_Names = BuildNames();

        static string[] BuildNames()
        {
            string[] names = new string[32];
            names[0] = "Default";
            names[1] = "TransparentFX";
            names[2] = "Ignore Raycast";
            names[4] = "Water";
            names[5] = "UI";
            names[8] = "Unit";
            names[9] = "Tower";
            names[10] = "Thing";
            names[11] = "Terrain";
            names[12] = "Wall";
            names[13] = "Item";
            names[14] = "Projectile";
            return names;
        }

        public static int NameToLayer(string layerName)
        {
            if (layerName == null) return -1;
            return Array.IndexOf(s_Names, layerName);
        }
    }
}
