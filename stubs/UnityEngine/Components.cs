// Stand-in for Unity's built-in components (Rigidbody, colliders, Camera, Renderer, Animator, Animation, AudioSource,
// CanvasGroup) and the plain physics step: rigidbodies move by their velocity, overlapping box colliders send trigger and
// collision messages. No solver.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public sealed class Rigidbody : Component
    {
        public Vector3 velocity;
        public bool useGravity = true;
        public float mass = 1f;

        /// <summary>A continuous force over one frame.</summary>
        public void AddForce(Vector3 force) => velocity += force / mass * Engine.FrameTime;
    }

    public class Collider : Behaviour
    {
        public bool isTrigger;

        public Rigidbody attachedRigidbody => GetComponentInParent<Rigidbody>();

        /// <summary>
        /// Any collider other than BoxCollider gets an empty box at its transform's position in
        /// this stub, while Unity gives the bounds of its real shape.
        /// </summary>
        public virtual Bounds bounds => new Bounds(transform.position, Vector3.zero);
    }

    public sealed class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;

        /// <summary>The world-space box around the collider's eight corners.</summary>
        public override Bounds bounds
        {
            get
            {
                Vector3 min = new Vector3(float.MaxValue, float.MaxValue, float.MaxValue), max = -min;
                for (int i = 0; i < 8; i++)
                {
                    Vector3 corner = center + Vector3.Scale(size / 2, new Vector3((i & 1) == 0 ? -1 : 1, (i & 2) == 0 ? -1 : 1, (i & 4) == 0 ? -1 : 1));
                    Vector3 p = transform.TransformPoint(corner);
                    min = Vector3.Min(min, p);
                    max = Vector3.Max(max, p);
                }
                return new Bounds((min + max) / 2, max - min);
            }
        }
    }

    public struct ContactPoint
    {
        public Vector3 point;
        public Vector3 normal;
        public Collider thisCollider;
        public Collider otherCollider;
    }

    public class Collision
    {
        public Collider collider;
        public ContactPoint[] contacts;

        public GameObject gameObject => collider.gameObject;
    }

    public static class Physics
    {
        public static Vector3 gravity = new Vector3(0, -9.81f, 0);

        static HashSet<(Collider, Collider)> _touching = new HashSet<(Collider, Collider)>();

        internal static void Reset() => _touching.Clear();

        internal static void Step(float dt)
        {
            List<GameObject> live = Engine.AllLiveObjects().ToList();
            foreach (Rigidbody rb in live.SelectMany(g => g.GetComponents<Rigidbody>()))
            {
                    if (rb.useGravity) rb.velocity += gravity * dt;
                rb.transform.position += rb.velocity * dt;
            }

            List<Collider> colliders = live.SelectMany(g => g.GetComponents<Collider>()).Where(c => c.enabled).ToList();
            HashSet<(Collider, Collider)> now = new HashSet<(Collider, Collider)>();
            for (int i = 0; i < colliders.Count; i++)
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    Collider a = colliders[i], b = colliders[j];
                    Rigidbody ra = a.attachedRigidbody, rb = b.attachedRigidbody;
                    if ((ra == null && rb == null) || ra == rb) continue;
                    if (a.bounds.Intersects(b.bounds)) now.Add(a._id < b._id ? (a, b) : (b, a));
                }

            foreach (var pair in now)
                Send(pair.Item1, pair.Item2, _touching.Contains(pair) ? "Stay" : "Enter");
            foreach (var pair in _touching.Where(p => !now.Contains(p)).ToList())
                if (pair.Item1 != null && pair.Item2 != null && pair.Item1.isActiveAndEnabled && pair.Item2.isActiveAndEnabled)
                    Send(pair.Item1, pair.Item2, "Exit");
            _touching = now;
        }

        static void Send(Collider a, Collider b, string phase)
        {
            if (a.isTrigger || b.isTrigger)
            {
                Deliver(a, "OnTrigger" + phase, b);
                Deliver(b, "OnTrigger" + phase, a);
            }
            else
            {
                Deliver(a, "OnCollision" + phase, MakeCollision(a, b));
                Deliver(b, "OnCollision" + phase, MakeCollision(b, a));
            }
        }

        /// <summary>One contact at the centre of the overlap; the normal points from the other collider to this one.</summary>
        static Collision MakeCollision(Collider self, Collider other)
        {
            Bounds sb = self.bounds, ob = other.bounds;
            Vector3 min = Vector3.Max(sb.min, ob.min), max = Vector3.Min(sb.max, ob.max);
            Vector3 overlap = max - min, d = sb.center - ob.center;
            // The normal lies only along x or z, whichever the overlap is thinner in, and never
            // along y, while Unity reports the real contact normal.
            Vector3 normal = overlap.x <= overlap.z ? new Vector3(Mathf.Sign(d.x), 0, 0) : new Vector3(0, 0, Mathf.Sign(d.z));
            return new Collision
            {
                collider = other,
                contacts = new[] { new ContactPoint { point = (min + max) / 2, normal = normal, thisCollider = self, otherCollider = other } }
            };
        }

        static void Deliver(Collider target, string message, object arg)
        {
            HashSet<GameObject> objects = new HashSet<GameObject> { target.gameObject };
            Rigidbody rb = target.attachedRigidbody;
            if (rb != null) objects.Add(rb.gameObject);
            foreach (GameObject go in objects)
                foreach (MonoBehaviour mb in go.GetComponents<MonoBehaviour>())
                    if (mb.isActiveAndEnabled) Engine.Call(mb, message, arg, true);
        }
    }

    public enum CameraClearFlags { Skybox = 1, Color = 2, SolidColor = 2, Depth = 3, Nothing = 4 }

    public sealed class Camera : Behaviour
    {
        public CameraClearFlags clearFlags = CameraClearFlags.Skybox;
        public int cullingMask = -1;
        public float fieldOfView = 60f;
        public float nearClipPlane = 0.3f;
        public float farClipPlane = 1000f;
        Matrix4x4? _projection;

        public float aspect => (float)Screen.width / Screen.height;

        public Matrix4x4 projectionMatrix
        {
            get => _projection ?? Matrix4x4.Perspective(fieldOfView, aspect, nearClipPlane, farClipPlane);
            set => _projection = value;
        }

        public void ResetProjectionMatrix() => _projection = null;
        /// <summary>
        /// This body is empty because the stub keeps no world-to-camera matrix; Unity's call undoes
        /// a worldToCameraMatrix that was set.
        /// </summary>
        public void ResetWorldToCameraMatrix() { }

        /// <summary>Screen point (pixels, z = distance in front of the camera) to world space.</summary>
        public Vector3 ScreenToWorldPoint(Vector3 p)
        {
            // Only fieldOfView, aspect and the transform are used, so a projectionMatrix set above
            // has no effect here, unlike in Unity.
            float nx = p.x / Screen.width * 2 - 1, ny = p.y / Screen.height * 2 - 1;
            float hh = p.z * Mathf.Tan(fieldOfView * Mathf.Deg2Rad / 2);
            return transform.position + transform.rotation * new Vector3(nx * hh * aspect, ny * hh, p.z);
        }
    }

    public static class GL
    {
        public static bool invertCulling;
    }

    public class Renderer : Behaviour
    {
        public Material material;
    }

    public sealed class MeshRenderer : Renderer { }

    public struct AnimatorStateInfo { }

    /// <summary>Keeps its parameters and state; no animation clips are played.</summary>
    public sealed class Animator : Behaviour
    {
        readonly Dictionary<string, object> _parameters = new Dictionary<string, object>();

        public void SetBool(string name, bool value) => _parameters[name] = value;
        public bool GetBool(string name) => _parameters.TryGetValue(name, out object v) && (bool)v;
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) => new AnimatorStateInfo();
    }

    public sealed class Animation : Behaviour
    {
        public bool isPlaying { get; private set; }
        /// <summary>
        /// isPlaying then stays true because nothing here clears it, and Play always returns true;
        /// in Unity isPlaying turns false when the clip ends, and Play returns false when there is
        /// no clip.
        /// </summary>
        public bool Play() { isPlaying = true; return true; }
    }

    public sealed class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1f;
        public float pitch = 1f;
        public bool loop;
        bool _playing;
        int _startFrame;
        float _startTime;

        /// <summary>A looping source plays until stopped; a single play lasts the clip's length (a blank clip: its frame).</summary>
        public bool isPlaying => _playing && (loop || _startFrame == Time.frameCount || Time.unscaledTime - _startTime < (clip == null ? 0 : clip.length));

        public void Play()
        {
            _playing = true;
            _startFrame = Time.frameCount;
            _startTime = Time.unscaledTime;
        }

        public void Stop() => _playing = false;
    }

    public sealed class CanvasGroup : Behaviour
    {
        public float alpha = 1f;
        public bool interactable = true;
    }

    public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }
}
