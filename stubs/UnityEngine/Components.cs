// Stands in for Unity's built-in components: Renderer/SpriteRenderer (bounds from the sprite and scale,
// isVisible from the main camera), Material, Camera (orthographic math), BoxCollider2D with the
// OnTriggerStay2D pass, AudioSource (playing for the clip's length) and Animator (plays the clip the
// host bound to a trigger and sends its events' messages).
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Material : Object
    {
        public Color color = Color.white;
    }

    public class Renderer : Component
    {
        private bool _enabled = true;
        private Material _material;
        [NonSerialized] private Renderer _materialOwner;
        public bool enabled { get => _enabled; set => _enabled = value; }
        public string sortingLayerName { get; set; } = "Default";
        public int sortingOrder { get; set; }
        /// <summary>Unity's renderer.material: this renderer's own copy.</summary>
        public Material material
        {
            get
            {
                // The copy keeps only the color of the material it replaces, where Unity's
                // renderer.material clones the whole shared material.
                if (_material == null || _materialOwner != this) { _material = new Material { color = _material?.color ?? Color.white }; _materialOwner = this; }
                return _material;
            }
            set { _material = value; _materialOwner = this; }
        }
        protected virtual Vector3 LocalSize => Vector3.zero;
        public Bounds bounds
        {
            get
            {
                // The box ignores rotation and the sprite's pivot and is centred on the
                // transform's position, unlike Unity, whose bounds enclose the rotated sprite
                // where it is drawn.
                Vector3 s = Vector3.Scale(LocalSize, transform.lossyScale);
                return new Bounds(transform.position, new Vector3(Math.Abs(s.x), Math.Abs(s.y), Math.Abs(s.z)));
            }
        }
        public bool isVisible => enabled && gameObject.activeInHierarchy && Camera.main != null &&
            GeometryUtility.TestPlanesAABB(GeometryUtility.CalculateFrustumPlanes(Camera.main), bounds);
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite { get; set; }
        public Color color { get; set; } = Color.white;
        public bool flipX { get; set; }
        protected override Vector3 LocalSize => sprite == null ? Vector3.zero : sprite.bounds.size;
    }

    public class Camera : Behaviour
    {
        public bool orthographic { get; set; } = true;
        public float orthographicSize { get; set; } = 768f;
        public float nearClipPlane { get; set; } = 0.3f;
        public float farClipPlane { get; set; } = 1000f;
        public float aspect => (float)Screen.width / Screen.height;
        public static Camera main => GameObject.FindGameObjectsWithTag("MainCamera").Select(g => g.GetComponent<Camera>()).FirstOrDefault(c => c != null && c.enabled);

        public Vector3 WorldToViewportPoint(Vector3 p)
        {
            Vector3 c = transform.position;
            // This treats the camera as orthographic and unrotated whatever orthographic says,
            // unlike Unity, which applies the camera's projection and rotation.
            return new Vector3((p.x - c.x) / (2f * orthographicSize * aspect) + 0.5f, (p.y - c.y) / (2f * orthographicSize) + 0.5f, p.z - c.z);
        }
        public Vector3 ViewportToWorldPoint(Vector3 v)
        {
            Vector3 c = transform.position;
            return new Vector3(c.x + (v.x - 0.5f) * 2f * orthographicSize * aspect, c.y + (v.y - 0.5f) * 2f * orthographicSize, c.z + v.z);
        }
        public Vector3 ScreenToWorldPoint(Vector3 s) => ViewportToWorldPoint(new Vector3(s.x / Screen.width, s.y / Screen.height, s.z));
    }

    public class Collider2D : Behaviour
    {
        public Vector2 offset { get; set; }
        protected virtual Vector2 LocalSize => Vector2.zero;
        public Bounds bounds
        {
            get
            {
                Vector3 scale = transform.lossyScale;
                Vector3 center = transform.TransformPoint(offset);
                return new Bounds(center, new Vector3(Math.Abs(LocalSize.x * scale.x), Math.Abs(LocalSize.y * scale.y), 0));
            }
        }
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size { get; set; } = Vector2.one;
        protected override Vector2 LocalSize => size;
    }

    public static class Physics2D
    {
        /// <summary>Every frame, OnTriggerStay2D to each object whose enabled box overlaps another's, both ways.</summary>
        internal static void RunTriggers(List<GameObject> objects)
        {
            // Any two enabled colliders on different objects get OnTriggerStay2D, with no trigger
            // flag or Rigidbody2D needed, no OnTriggerEnter2D or OnTriggerExit2D, and rotation
            // ignored, unlike Unity's 2D physics.
            var colliders = objects.SelectMany(g => g.GetComponents<Collider2D>()).Where(c => c.enabled).ToList();
            var bounds = colliders.Select(c => c.bounds).ToList();
            for (int i = 0; i < colliders.Count; i++)
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    Bounds a = bounds[i], b = bounds[j];
                    if (colliders[i].gameObject == colliders[j].gameObject) continue;
                    if (a.min.x < b.max.x && a.max.x > b.min.x && a.min.y < b.max.y && a.max.y > b.min.y)
                    {
                        Notify(colliders[i], colliders[j]);
                        Notify(colliders[j], colliders[i]);
                    }
                }
        }

        private static void Notify(Collider2D self, Collider2D other)
        {
            if (!self || !other || !self.enabled || !other.enabled || !self.gameObject.activeInHierarchy || !other.gameObject.activeInHierarchy) return;
            foreach (MonoBehaviour m in self.gameObject.GetComponents<MonoBehaviour>())
            {
                if (!m.enabled || !m._awoken) continue;
                var method = Messages.Find(m.GetType(), "OnTriggerStay2D", 1);
                if (method != null) Messages.Guard(() => Messages.Invoke(method, m, new object[] { other }));
            }
        }
    }

    public class AudioSource : Behaviour
    {
        private float _until = -1, _pausedLeft = -1, _oneShotUntil = -1;
        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1f;
        public float pitch { get; set; } = 1f;
        public bool mute { get; set; }
        public bool loop { get; set; }
        public bool playOnAwake { get; set; } = true;
        /// <summary>The clips this source played, in order (what a player would have heard, for tests).</summary>
        public readonly List<string> Played = new List<string>();

        private float Length(AudioClip c) => c == null ? 0 : c.length / Math.Max(0.01f, Math.Abs(pitch));
        public bool isPlaying => _pausedLeft < 0 && (Time.time < _until - 1e-6f || loop && _until >= 0) || Time.time < _oneShotUntil - 1e-6f;
        public void Play()
        {
            _pausedLeft = -1;
            _until = Time.time + Length(clip);
            if (clip != null) Played.Add(clip.name);
        }
        public void PlayOneShot(AudioClip oneShot, float volumeScale = 1f)
        {
            // volumeScale is ignored in this stub, unlike Unity, which scales the one-shot's
            // loudness by it.
            _oneShotUntil = Math.Max(_oneShotUntil, Time.time + Length(oneShot));
            if (oneShot != null) Played.Add(oneShot.name);
        }
        public void Stop() { _until = -1; _pausedLeft = -1; _oneShotUntil = -1; }
        public void Pause() { if (isPlaying) { _pausedLeft = loop ? 0 : _until - Time.time; } }
        public void UnPause() { if (_pausedLeft >= 0) { _until = Time.time + _pausedLeft; _pausedLeft = -1; } }
        internal bool _awakePlayed;
        internal override void EngineTick()
        {
            if (_awakePlayed) return;
            _awakePlayed = true;
            if (playOnAwake && clip != null && _until < 0) Play();
        }
    }

    /// <summary>Plays the placeholder clip the host bound to a trigger: after the clip's event times it sends
    /// the event's message to the object, as Unity's animation events do.</summary>
    public class Animator : Behaviour
    {
        private readonly Dictionary<string, (float length, (float at, string message)[] events)> _clips = new Dictionary<string, (float, (float, string)[])>();
        private string _playing;
        private float _started;
        private int _nextEvent;
        public readonly List<string> Triggers = new List<string>();
        /// <summary>The host's default state: the clip played each time the object becomes active, as Unity's Animator does.</summary>
        public string defaultState { get; set; }
        /// <summary>The host's stand-in for a scene's event relay: the clips' events go to this object instead of the Animator's own.</summary>
        public GameObject eventReceiver { get; set; }
        private int _lastTick = -2;

        /// <summary>The host binds a trigger to a clip of that length and its events (time, message).</summary>
        public void Bind(string trigger, float length, params (float at, string message)[] events) =>
            _clips[trigger] = (length, events.OrderBy(e => e.at).ToArray());

        public void SetTrigger(string name)
        {
            Triggers.Add(name);
            // A trigger with no bound clip is only recorded, and a bound one starts at once, not
            // at the Animator's next update as in Unity.
            if (!_clips.ContainsKey(name)) return;
            _playing = name;
            _started = Time.time;
            _nextEvent = 0;
        }

        internal override void EngineTick()
        {
            if (defaultState != null && Time.frameCount != _lastTick + 1) SetTrigger(defaultState);
            _lastTick = Time.frameCount;
            if (_playing == null) return;
            var clip = _clips[_playing];
            float elapsed = Time.time - _started;
            while (_playing != null && _nextEvent < clip.events.Length && elapsed >= clip.events[_nextEvent].at - 1e-6f)
            {
                string playing = _playing;
                (eventReceiver ?? gameObject).SendMessage(clip.events[_nextEvent++].message, SendMessageOptions.DontRequireReceiver);
                if (_playing != playing) return;
            }
            if (elapsed >= clip.length && _nextEvent >= clip.events.Length) _playing = null;
        }
    }
}
