// Stand-in for the game engine's media API (UnityEngine): audio, animator, particles, sprites, meshes,
// camera and textures. Nothing is drawn or heard; each keeps the values the scripts set and read.
// Art is a blank placeholder: an empty Sprite, an AudioClip of a set length.
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public class AudioClip : Object
    {
        public float length = 1f;
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1f, pitch = 1f;
        public bool loop, playOnAwake, mute;
        bool playing;
        float startedAt;

        /// <summary>True from Play until Stop, or until the end of a clip that does not loop.</summary>
        public bool isPlaying => playing && (loop || clip == null || Time.realtimeSinceStartup - startedAt < clip.length);
        public float time
        {
            get => !isPlaying || clip == null ? 0 : (Time.realtimeSinceStartup - startedAt) % clip.length;
            set => startedAt = Time.realtimeSinceStartup - value;
        }
        public void Play() { playing = true; startedAt = Time.realtimeSinceStartup; }
        public void PlayDelayed(float delay) { playing = true; startedAt = Time.realtimeSinceStartup + delay; }
        public void Stop() => playing = false;
        public void Pause() => playing = false;
        public void PlayOneShot(AudioClip oneShot, float volumeScale = 1f) { }
    }

    public class AnimationClip : Object
    {
        public float length = 0.25f;
        public string endEvent;
        /// <summary>The clip's animated values, applied when its state plays.</summary>
        public System.Action<GameObject> sample;
    }

    public struct AnimatorClipInfo
    {
        public AnimationClip clip;
    }

    public enum AnimatorUpdateMode { Normal, AnimatePhysics, UnscaledTime }

    /// <summary>
    /// Plays named states; a state's clip (length and end event) is set by the scene, a plain one otherwise.
    /// As in the engine, a state played takes effect at the animator's next update, so the clip info read in
    /// the same frame is still the previous state's, and an animator just activated has no clip info until then.
    /// </summary>
    public class Animator : Behaviour
    {
        public Dictionary<string, AnimationClip> clips = new Dictionary<string, AnimationClip>();
        public AnimatorUpdateMode updateMode;
        public readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();
        /// <summary>The controller's transitions: the state entered when a bool parameter turns true.</summary>
        public readonly Dictionary<string, string> transitions = new Dictionary<string, string>();
        public void SetBool(string parameter, bool value)
        {
            bool was = GetBool(parameter);
            bools[parameter] = value;
            if (value && !was && transitions.TryGetValue(parameter, out string target)) Play(target);
        }
        public bool GetBool(string parameter) => bools.TryGetValue(parameter, out bool value) && value;
        public string state { get; private set; }
        AnimationClip current, previous;
        int changedFrame = -1;
        float elapsed;
        bool ended = true;

        public AnimationClip SetClip(string stateName, float length, string endEvent = null) =>
            clips[stateName] = new AnimationClip { name = stateName, length = length, endEvent = endEvent };

        public void Play(string stateName)
        {
            if (changedFrame != Time.frameCount) (previous, changedFrame) = (current ?? DefaultClip, Time.frameCount);
            state = stateName;
            if (!clips.TryGetValue(stateName, out current)) clips[stateName] = current = new AnimationClip { name = stateName };
            elapsed = 0;
            ended = false;
            current.sample?.Invoke(gameObject);
        }

        static readonly AnimationClip DefaultClip = new AnimationClip { name = "Default" };

        public AnimatorClipInfo[] GetCurrentAnimatorClipInfo(int layerIndex)
        {
            AnimationClip clip = changedFrame == Time.frameCount ? previous : current ?? DefaultClip;
            return clip == null ? new AnimatorClipInfo[0] : new[] { new AnimatorClipInfo { clip = clip } };
        }

        /// <summary>The object became active: the animator is bound anew and evaluated at its next update.</summary>
        internal void Rebind() => (previous, changedFrame) = (null, Time.frameCount);

        internal void Tick()
        {
            if (ended || current == null || !enabled) return;
            elapsed += updateMode == AnimatorUpdateMode.UnscaledTime ? Time.unscaledDeltaTime : Time.deltaTime;
            if (elapsed < current.length) return;
            ended = true;
            if (current.endEvent != null) gameObject.SendMessage(current.endEvent);
        }
    }

    public class ParticleSystem : Component
    {
        public struct MinMaxCurve
        {
            public float constant;
            public MinMaxCurve(float constant) => this.constant = constant;
            public static implicit operator MinMaxCurve(float constant) => new MinMaxCurve(constant);
        }

        /// <summary>Modules write through to their particle system, as the engine's do.</summary>
        public struct MainModule
        {
            internal ParticleSystem system;
            public MinMaxCurve startSpeed { get => system.startSpeed; set => system.startSpeed = value; }
            public int maxParticles { get => system.maxParticles; set => system.maxParticles = value; }
        }

        public struct EmissionModule
        {
            internal ParticleSystem system;
            public MinMaxCurve rateOverTime { get => system.rateOverTime; set => system.rateOverTime = value; }
        }

        MinMaxCurve startSpeed = 5f, rateOverTime = 10f;
        int maxParticles = 1000;
        public bool isPlaying { get; private set; }
        public MainModule main => new MainModule { system = this };
        public EmissionModule emission => new EmissionModule { system = this };
        public void Play() => isPlaying = true;
        public void Stop() => isPlaying = false;
    }

    public class Sprite : Object
    {
        public Vector2 size = Vector2.one;
    }

    public class Material : Object { }

    public class Renderer : Component
    {
        public bool enabled = true;
        public Material sharedMaterial;
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
        public Bounds bounds
        {
            get
            {
                Vector2 size = sprite != null ? sprite.size : Vector2.zero;
                return new Bounds(transform.position, Vector3.Scale(new Vector3(size.x, size.y), transform.lossyScale));
            }
        }
    }

    public class Mesh : Object
    {
        public Vector3[] vertices = new Vector3[0];
        public Vector3[] normals = new Vector3[0];
        public Vector2[] uv = new Vector2[0];
        public int[] triangles = new int[0];
    }

    public class MeshFilter : Component { public Mesh mesh; }
    public class MeshRenderer : Renderer { }

    public class Camera : Behaviour
    {
        public float orthographicSize = 5f, fieldOfView = 60f;
        public bool orthographic;
        public static Camera main => GameObject.FindGameObjectWithTag("MainCamera")?.GetComponent<Camera>();
    }

    public enum TextureFormat { ARGB32, RGBA32, RGB24 }

    /// <summary>Pixels kept in memory; ReadPixels reads the screen, which nothing draws on, so it reads clear pixels.</summary>
    public class Texture2D : Object
    {
        public readonly int width, height;
        readonly Color[] pixels;
        public Texture2D(int width, int height, TextureFormat format = TextureFormat.RGBA32, bool mipChain = false)
        {
            this.width = width; this.height = height;
            pixels = new Color[width * height];
        }
        public Color GetPixel(int x, int y) => pixels[y * width + x];
        public void SetPixel(int x, int y, Color color) => pixels[y * width + x] = color;
        public void ReadPixels(Rect source, int destX, int destY, bool recalculateMipMaps = false)
        {
            for (int y = 0; y < (int)source.height && destY + y < height; y++)
                for (int x = 0; x < (int)source.width && destX + x < width; x++) SetPixel(destX + x, destY + y, Color.clear);
        }
        public void Apply() { }

        /// <summary>A real PNG, written through the BigGustave package; row 0 of the texture is its bottom row.</summary>
        public byte[] EncodeToPNG()
        {
            var builder = BigGustave.PngBuilder.Create(width, height, true);
            for (int y = 0; y < height; y++)
                for (int x = 0; x < width; x++)
                {
                    Color c = GetPixel(x, height - 1 - y);
                    builder.SetPixel(new BigGustave.Pixel(Byte(c.r), Byte(c.g), Byte(c.b), Byte(c.a), false), x, y);
                }
            using var stream = new MemoryStream();
            builder.Save(stream);
            return stream.ToArray();
        }
        static byte Byte(float v) => (byte)Mathf.RoundToInt(Mathf.Clamp01(v) * 255);
    }
}
