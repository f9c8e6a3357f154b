// Stand-in for the Unity engine: renderers, particles and audio keep state only (nothing is drawn or heard); the
// camera maps world and screen points for a 1920x1080 screen; canvas groups.
using System.Linq;

namespace UnityEngine
{
    public class Renderer : Component
    {
        /// <summary>Stand-in only: the drawn size in local units (host-set), scaled by the transform.</summary>
        public Vector2 size = Vector2.one;
        public int sortingOrder { get; set; }
        public string sortingLayerName { get; set; } = "Default";
        public Bounds bounds => new Bounds(transform.position, Collider.Abs(Vector3.Scale(size, transform.lossyScale)));
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite { get; set; }
    }

    public class TrailRenderer : Renderer { }

    /// <summary>Plays (on enable, if <see cref="playOnAwake"/>) until Stop, or for <see cref="duration"/> seconds of game
    /// time unless <see cref="loop"/>; alive while playing.</summary>
    public class ParticleSystem : Component
    {
        public float duration = 5;
        public bool loop = true, playOnAwake = true;
        [System.NonSerialized] float elapsed;
        [System.NonSerialized] bool playing;
        public bool isPlaying => playing;
        public bool isStopped => !playing;
        /// <summary>
        /// IsAlive is the same as isPlaying here, so it turns false at Stop, whereas Unity keeps it
        /// true while emitted particles are still alive.
        /// </summary>
        public bool IsAlive() => playing;
        public void Play() { if (!playing) elapsed = 0; playing = true; }
        public void Stop() => playing = false;
        internal override void EngineOnEnable() { if (playOnAwake) Play(); }
        internal override void EngineOnDisable() => playing = false;
        internal override void EngineTick(float dt, float unscaledDt)
        {
            if (playing && (elapsed += dt) >= duration && !loop) playing = false;
        }
    }

    public class Camera : Behaviour
    {
        internal const float W = 1920, H = 1080;
        public float orthographicSize = 5, nearClipPlane = 0.3f;

        public static Camera main => GameObject.FindGameObjectsWithTag("MainCamera")
            .Select(g => g.GetComponent<Camera>()).FirstOrDefault(c => c != null && c.enabled);

        Vector2 Half => new Vector2(orthographicSize * W / H, orthographicSize);
        public Vector3 ViewportToWorldPoint(Vector3 p)
        {
            Vector3 c = transform.position;
            return new Vector3(c.x + (p.x * 2 - 1) * Half.x, c.y + (p.y * 2 - 1) * Half.y, c.z + p.z);
        }
        public Vector3 ScreenToWorldPoint(Vector3 p) => ViewportToWorldPoint(new Vector3(p.x / W, p.y / H, p.z));
        public Vector3 WorldToViewportPoint(Vector3 p)
        {
            Vector3 c = transform.position;
            return new Vector3((p.x - c.x) / Half.x / 2 + 0.5f, (p.y - c.y) / Half.y / 2 + 0.5f, p.z - c.z);
        }
        public Vector3 WorldToScreenPoint(Vector3 p) { var v = WorldToViewportPoint(p); return new Vector3(v.x * W, v.y * H, v.z); }
    }

    public static class RectTransformUtility
    {
        public static Vector2 WorldToScreenPoint(Camera cam, Vector3 worldPoint) => cam == null ? (Vector2)worldPoint : (Vector2)cam.WorldToScreenPoint(worldPoint);
    }

    /// <summary>Keeps state only; <see cref="time"/> runs in real time x pitch while playing, unless the listener is paused.</summary>
    public class AudioSource : Behaviour
    {
        public AudioClip clip { get; set; }
        public bool loop { get; set; }
        public float pitch { get; set; } = 1;
        public float volume { get; set; } = 1;
        public float time { get; set; }
        [System.NonSerialized] bool playing;
        public bool isPlaying => playing;
        public void Play() { playing = clip != null; }
        public void Stop() { playing = false; time = 0; }
        public void PlayOneShot(AudioClip c) { }
        public static void PlayClipAtPoint(AudioClip c, Vector3 position, float volume) { }
        internal override void EngineOnDisable() => playing = false;
        /// <summary>
        /// A clip never ends here: isPlaying stays true and time grows past the clip's length even
        /// without loop, whereas Unity stops a non-looping clip at its end.
        /// </summary>
        internal override void EngineTick(float dt, float unscaledDt) { if (playing && !AudioListener.pause) time += unscaledDt * pitch; }
    }

    public class AudioListener : Behaviour
    {
        public static bool pause { get; set; }
        public static float volume { get; set; } = 1;
    }

    public class CanvasGroup : Behaviour
    {
        public float alpha { get; set; } = 1;
        public bool interactable { get; set; } = true;
        public bool blocksRaycasts { get; set; } = true;
        internal static bool Allows(GameObject g, bool raycast)
        {
            for (var t = g.transform; t != null; t = t.parent)
                if (t.GetComponents<CanvasGroup>().Any(c => c.enabled && !(raycast ? c.blocksRaycasts : c.interactable))) return false;
            return true;
        }
    }
}
