// A stand-in for the Unity engine, written from this project's calls: the components, assets,
// physics queries and attributes that the scripts use, the UI and the navigation agent.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Rigidbody : Component
    {
        public bool isKinematic;

        public Vector3 position
        {
            get { return transform.position; }
        }

        // No collision response: a move goes straight to its place.
        public void MovePosition(Vector3 position)
        {
            transform.position = position;
        }

        public void MoveRotation(Quaternion rotation)
        {
            transform.rotation = rotation;
        }
    }

    /// <summary>
    /// Keeps the parameters the scripts set.
    /// </summary>
    public class Animator : Component
    {
        readonly Dictionary<string, object> parameters = new Dictionary<string, object>();

        public void SetFloat(string name, float value)
        {
            parameters[name] = value;
        }

        public void SetBool(string name, bool value)
        {
            parameters[name] = value;
        }

        public float GetFloat(string name)
        {
            return parameters.TryGetValue(name, out object value) ? (float)value : 0;
        }

        public bool GetBool(string name)
        {
            return parameters.TryGetValue(name, out object value) && (bool)value;
        }
    }

    public class AudioClip : Object
    {
    }

    public class Sprite : Object
    {
    }

    /// <summary>
    /// No sound device: playing does nothing.
    /// </summary>
    public class AudioSource : Component
    {
        public AudioClip clip;

        public void PlayOneShot(AudioClip clip, float volumeScale)
        {
        }
    }

    public class Light : Component
    {
        public float spotAngle = 30, range = 10;
        public Color color = Color.white;
    }

    public class Camera : Component
    {
        public float orthographicSize = 5;
    }

    public class Material : Object
    {
        public Color color = Color.white;

        public Material()
        {
        }

        public Material(Material source)
        {
            name = source.name;
            color = source.color;
        }
    }

    public class Renderer : Component
    {
        public Material sharedMaterial;
        bool ownMaterial;

        /// <summary>
        /// The renderer's own copy of its material, made on first use.
        /// </summary>
        public Material material
        {
            get
            {
                if (!ownMaterial && sharedMaterial)
                {
                    sharedMaterial = new Material(sharedMaterial);
                    ownMaterial = true;
                }
                return sharedMaterial;
            }
            set
            {
                sharedMaterial = value;
                ownMaterial = false;
            }
        }
    }

    public class MeshRenderer : Renderer
    {
    }

    public class TrailRenderer : Renderer
    {
        public float time = 5;
    }

    /// <summary>
    /// A box the size of its object's world scale, turned with it, at its position.
    /// </summary>
    public class Collider : Component
    {
        public bool enabled = true;
        public bool isTrigger;

        // Half the size of the box that holds the collider, along the world's axes.
        internal virtual Vector3 Extents
        {
            get
            {
                Quaternion turn = transform.rotation;
                Vector3 half = transform.lossyScale / 2;
                Vector3 ex = turn * new Vector3(half.x, 0, 0), ey = turn * new Vector3(0, half.y, 0), ez = turn * new Vector3(0, 0, half.z);
                return new Vector3(
                    Math.Abs(ex.x) + Math.Abs(ey.x) + Math.Abs(ez.x),
                    Math.Abs(ex.y) + Math.Abs(ey.y) + Math.Abs(ez.y),
                    Math.Abs(ex.z) + Math.Abs(ey.z) + Math.Abs(ez.z));
            }
        }

        internal virtual bool Overlaps(Collider other)
        {
            if (other is SphereCollider)
            {
                return other.Overlaps(this);
            }
            Vector3 gap = transform.position - other.transform.position, reach = Extents + other.Extents;
            return Math.Abs(gap.x) <= reach.x && Math.Abs(gap.y) <= reach.y && Math.Abs(gap.z) <= reach.z;
        }

        // Whether the segment from a to b passes through the box.
        internal bool Crosses(Vector3 a, Vector3 b)
        {
            Vector3 centre = transform.position, extents = Extents;
            float enter = 0, leave = 1;
            for (int i = 0; i < 3; i++)
            {
                float d = b[i] - a[i], low = centre[i] - extents[i] - a[i], high = centre[i] + extents[i] - a[i];
                if (Math.Abs(d) < 1e-7f)
                {
                    if (low > 0 || high < 0)
                    {
                        return false;
                    }
                    continue;
                }
                enter = Math.Max(enter, Math.Min(low / d, high / d));
                leave = Math.Min(leave, Math.Max(low / d, high / d));
            }
            return enter <= leave;
        }
    }

    /// <summary>
    /// A sphere whose radius grows with its object's scale.
    /// </summary>
    public class SphereCollider : Collider
    {
        public float radius = 0.5f;

        float WorldRadius
        {
            get
            {
                Vector3 scale = transform.lossyScale;
                return radius * Math.Max(Math.Abs(scale.x), Math.Max(Math.Abs(scale.y), Math.Abs(scale.z)));
            }
        }

        internal override Vector3 Extents
        {
            get { return new Vector3(1, 1, 1) * WorldRadius; }
        }

        internal override bool Overlaps(Collider other)
        {
            Vector3 centre = transform.position, there = other.transform.position;
            if (other is SphereCollider sphere)
            {
                return Vector3.Distance(centre, there) <= WorldRadius + sphere.WorldRadius;
            }
            Vector3 extents = other.Extents;
            Vector3 nearest = new Vector3(
                Mathf.Clamp(centre.x, there.x - extents.x, there.x + extents.x),
                Mathf.Clamp(centre.y, there.y - extents.y, there.y + extents.y),
                Mathf.Clamp(centre.z, there.z - extents.z, there.z + extents.z));
            return Vector3.Distance(centre, nearest) <= WorldRadius;
        }
    }

    public struct LayerMask
    {
        public int value;

        public static implicit operator int(LayerMask mask)
        {
            return mask.value;
        }

        public static implicit operator LayerMask(int value)
        {
            return new LayerMask { value = value };
        }
    }

    public static class Physics
    {
        /// <summary>
        /// True when the segment crosses an enabled, solid collider on a layer in the mask.
        /// </summary>
        public static bool Linecast(Vector3 start, Vector3 end, int layerMask)
        {
            return Engine.Solid().Any(c => (layerMask & 1 << c.gameObject.layer) != 0 && c.Crosses(start, end));
        }
    }

    public class TooltipAttribute : Attribute
    {
        public TooltipAttribute(string tooltip)
        {
        }
    }

    public class RangeAttribute : Attribute
    {
        public RangeAttribute(float min, float max)
        {
        }
    }

    public class RequireComponent : Attribute
    {
        public RequireComponent(Type requiredComponent)
        {
        }
    }

    public class ExecuteInEditMode : Attribute
    {
    }
}

namespace UnityEngine.UI
{
    public class Text : Component
    {
        public string text;
    }

    public class Image : Component
    {
        public Sprite sprite;
    }
}

namespace UnityEngine.AI
{
    public class NavMeshPath
    {
    }

    /// <summary>
    /// Walks its object straight to its destination, facing the way it goes: no navmesh. A path
    /// asked for is found at the agent step of the next frame.
    /// </summary>
    public class NavMeshAgent : Component
    {
        public float speed = 3.5f, radius = 0.5f;
        public bool isStopped;
        public bool pathPending { get; private set; }
        Vector3? target;
        int askedAt;

        public Vector3 destination
        {
            get { return target ?? transform.position; }
        }

        // Reads zero until a path is found.
        public float remainingDistance
        {
            get { return target.HasValue && !pathPending ? Vector3.Distance(transform.position, destination) : 0; }
        }

        public bool SetDestination(Vector3 target)
        {
            this.target = target;
            pathPending = true;
            askedAt = Engine.frame;
            return true;
        }

        public bool CalculatePath(Vector3 targetPosition, NavMeshPath path)
        {
            return true;
        }

        internal void Move(float dt)
        {
            if (askedAt < Engine.frame)
            {
                pathPending = false;
            }
            if (isStopped)
            {
                return;
            }
            Vector3 way = destination - transform.position;
            transform.position = way.magnitude <= speed * dt ? destination : transform.position + way.normalized * (speed * dt);
            if (Mathf.Sqrt(way.x * way.x + way.z * way.z) > 1e-4f)
            {
                transform.rotation = Quaternion.Euler(0, Mathf.Atan2(way.x, way.z) * Mathf.Rad2Deg, 0);
            }
        }
    }
}
