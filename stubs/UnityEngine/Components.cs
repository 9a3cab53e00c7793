// Stand-in for the Unity engine's renderer, animation, audio and 2D physics parts: they hold what
// is set (no drawing, no sound), Animator keeps its triggers and bools, AudioClip reads its length
// from the WAV header, Rigidbody2D integrates velocity, gravity and torque each frame.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Texture : Object
    {
        public int width { get; protected set; }
        public int height { get; protected set; }
    }

    public class Texture2D : Texture
    {
        public Texture2D(int width, int height) { this.width = width; this.height = height; }
        internal void Resize(int w, int h) { width = w; height = h; }
    }

    public static class ImageConversion
    {
        /// <summary>Reads the PNG's size into the texture; false when the data is no PNG.</summary>
        public static bool LoadImage(this Texture2D texture, byte[] data)
        {
            // Only PNG data passes, and only the width and height at bytes 16 and 20 are read.
            // Unity's LoadImage also takes JPG and loads the pixels.
            if (data == null || data.Length < 24 || data[1] != 'P' || data[2] != 'N' || data[3] != 'G') return false;
            texture.Resize(BigEndian(data, 16), BigEndian(data, 20));
            return true;
        }

        static int BigEndian(byte[] d, int i) { return d[i] << 24 | d[i + 1] << 16 | d[i + 2] << 8 | d[i + 3]; }
    }

    public class Sprite : Object
    {
        public Texture2D texture { get; internal set; }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
        {
            // rect and pivot are ignored here, unlike Unity, where they set the sprite's rect and
            // pivot.
            return new Sprite { texture = texture };
        }
    }

    public class Material : Object
    {
        Dictionary<string, Color> _colors = new Dictionary<string, Color>();
        public void SetColor(string name, Color color) { _colors[name] = color; }

        protected override Object MemberwiseCopy()
        {
            var copy = (Material)base.MemberwiseCopy();
            copy._colors = new Dictionary<string, Color>(_colors);
            return copy;
        }
    }

    public class SpriteRenderer : Component
    {
        public Sprite sprite;
        public string sortingLayerName = "Default";
    }

    public class CanvasGroup : Behaviour
    {
        public float alpha = 1;
        public bool interactable = true;
        public bool blocksRaycasts = true;
    }

    public class Animator : Behaviour
    {
        readonly Dictionary<string, bool> _bools = new Dictionary<string, bool>();
        public string LastTrigger { get; private set; }

        public void SetTrigger(string name) { LastTrigger = name; }
        public void SetBool(string name, bool value) { _bools[name] = value; }
        public bool GetBool(string name) { return _bools.TryGetValue(name, out var b) && b; }
        /// <summary>Stand-in only: the names of the bools that are true, for the example's show.</summary>
        public IEnumerable<string> TrueBools { get { return _bools.Where(p => p.Value).Select(p => p.Key); } }
    }

    public class AudioClip : Object
    {
        public float length { get; private set; }

        internal static AudioClip FromWav(byte[] wav)
        {
            int channels = BitConverter.ToInt16(wav, 22), rate = BitConverter.ToInt32(wav, 24), bits = BitConverter.ToInt16(wav, 34);
            int at = 12;
            while (at + 8 <= wav.Length && !(wav[at] == 'd' && wav[at + 1] == 'a' && wav[at + 2] == 't' && wav[at + 3] == 'a'))
                at += 8 + BitConverter.ToInt32(wav, at + 4);
            int dataBytes = at + 8 <= wav.Length ? BitConverter.ToInt32(wav, at + 4) : 0;
            return new AudioClip { length = (float)dataBytes / (rate * channels * bits / 8) };
        }
    }

    /// <summary>Playing is recorded, not sounded.</summary>
    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1;
        public readonly List<string> Played = new List<string>();

        public void Play() { Record(clip); }
        public void PlayOneShot(AudioClip oneShot) { Record(oneShot); }

        void Record(AudioClip c)
        {
            Played.Add(c.name);
            Console.WriteLine("[sound] " + c.name);
        }
    }

    public class Rigidbody2D : Component
    {
        public Vector2 velocity;
        public float angularVelocity;
        public float gravityScale = 1;
        public static Vector2 gravity = new Vector2(0, -9.81f);

        /// <summary>
        /// Torque goes straight into angularVelocity here; in Unity its effect depends on the
        /// body's inertia.
        /// </summary>
        public void AddTorque(float torque) { angularVelocity += torque; }

        /// <summary>
        /// Moves in Update by the frame's deltaTime and never collides; Unity steps 2D physics on a
        /// fixed time step.
        /// </summary>
        void Update()
        {
            velocity += gravity * gravityScale * Time.deltaTime;
            transform.localPosition += (Vector3)(velocity * Time.deltaTime);
            transform.Rotate(new Vector3(0, 0, angularVelocity * Time.deltaTime));
        }
    }

    public class PolygonCollider2D : Component
    {
        public Vector2[] points = new Vector2[0];
        /// <summary>
        /// index is ignored and the whole point list replaced, unlike Unity, which sets one path
        /// among several.
        /// </summary>
        public void SetPath(int index, Vector2[] path) { points = path; }
    }
}
