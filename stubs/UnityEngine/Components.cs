// Stand-in for the Unity engine's built-in components and assets the game uses: Camera, Canvas,
// CanvasGroup, SpriteRenderer, Collider2D, Animator (clip length and clip events), AudioSource
// (prints each sound played), AudioClip, Sprite and Texture2D (blank placeholders, no rendering).
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        /// <summary>
        /// Finds any Camera by type alone, whereas Unity's Camera.main returns only a camera tagged
        /// MainCamera.
        /// </summary>
        public static Camera main => (Camera)Object.FindObjectOfType(typeof(Camera));
    }

    public class Canvas : Behaviour
    {
        public Camera worldCamera { get; set; }
        public bool overrideSorting { get; set; }
        public int sortingOrder { get; set; }
    }

    public class CanvasGroup : Behaviour
    {
        public float alpha { get; set; } = 1f;
    }

    public class SpriteRenderer : Behaviour
    {
        public Sprite sprite { get; set; }
        public Color color { get; set; } = Color.white;
        public int sortingOrder { get; set; }
    }

    public class Collider2D : Behaviour { }

    public class Sprite : Object
    {
        public Rect rect { get; private set; }
        public Rect textureRect => rect;
        /// <summary>The pivot in pixels, from the sprite's bottom left corner.</summary>
        public Vector2 pivot { get; private set; }

        /// <summary>
        /// The texture argument is ignored: the sprite keeps only its rect and pivot, unlike
        /// Unity's sprite, which refers to its texture.
        /// </summary>
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) =>
            new Sprite { rect = rect, pivot = new Vector2(pivot.x * rect.width, pivot.y * rect.height) };

        /// <summary>A blank placeholder for missing art.</summary>
        internal static Sprite Create(string name)
        {
            Sprite s = Create(new Texture2D(100, 100), new Rect(0f, 0f, 100f, 100f), new Vector2(0.5f, 0.5f));
            s.name = name;
            return s;
        }
    }

    public enum TextureFormat { RGB24 = 3, RGBA32 = 4 }

    public class Texture2D : Object
    {
        public int width { get; }
        public int height { get; }
        private readonly byte[] pixels;

        public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, false) { }

        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain)
        {
            this.width = width;
            this.height = height;
            // Three bytes a pixel whatever the format, so a texture made as RGBA32 has no alpha.
            // EncodeToPNG writes PNG colour type 2 (8-bit RGB) where Unity would keep the alpha
            // channel.
            pixels = new byte[width * height * 3];
        }

        /// <summary>Nothing is rendered here: the screen read back is blank.</summary>
        public void ReadPixels(Rect source, int destX, int destY) => Array.Clear(pixels, 0, pixels.Length);

        public void Apply() { }

        public byte[] EncodeToPNG()
        {
            var raw = new MemoryStream();
            for (int y = 0; y < height; y++)
            {
                raw.WriteByte(0);
                raw.Write(pixels, y * width * 3, width * 3);
            }
            var idat = new MemoryStream();
            using (var z = new ZLibStream(idat, CompressionLevel.Optimal, true)) raw.WriteTo(z);

            var png = new MemoryStream();
            png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 });
            var ihdr = new List<byte>();
            ihdr.AddRange(BigEndian(width));
            ihdr.AddRange(BigEndian(height));
            ihdr.AddRange(new byte[] { 8, 2, 0, 0, 0 });
            Chunk(png, "IHDR", ihdr.ToArray());
            Chunk(png, "IDAT", idat.ToArray());
            Chunk(png, "IEND", new byte[0]);
            return png.ToArray();
        }

        private static byte[] BigEndian(int v) => new[] { (byte)(v >> 24), (byte)(v >> 16), (byte)(v >> 8), (byte)v };

        private static void Chunk(Stream s, string type, byte[] data)
        {
            byte[] body = System.Text.Encoding.ASCII.GetBytes(type).Concat(data).ToArray();
            s.Write(BigEndian(data.Length));
            s.Write(body);
            uint crc = 0xFFFFFFFF;
            foreach (byte b in body)
            {
                crc ^= b;
                for (int k = 0; k < 8; k++) crc = (crc & 1) != 0 ? 0xEDB88320 ^ (crc >> 1) : crc >> 1;
            }
            s.Write(BigEndian((int)~crc));
        }
    }

    public class AudioClip : Object
    {
        public float length { get; private set; }

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream) =>
            new AudioClip { name = name, length = (float)lengthSamples / frequency };
    }

    /// <summary>Plays nothing: prints the clip a person would hear.</summary>
    public class AudioSource : Behaviour
    {
        public AudioClip clip { get; set; }
        public bool loop { get; set; }
        public float volume { get; set; } = 1f;
        private bool isPlaying;

        public void Play()
        {
            isPlaying = true;
            Engine.Print((loop ? "BGM played: " : "SE played: ") + clip?.name);
        }

        public void PlayOneShot(AudioClip oneShot) => Engine.Print("SE played: " + oneShot?.name);

        public void Stop()
        {
            if (isPlaying) Engine.Print((loop ? "BGM stopped: " : "SE stopped: ") + clip?.name);
            isPlaying = false;
        }
    }

    public class AnimationEvent
    {
        public float time;
        public string functionName;
        public float floatParameter;
        public int intParameter;
    }

    public struct AnimatorStateInfo
    {
        public float length { get; internal set; }
    }

    /// <summary>Plays one clip of a given length from the moment it is enabled, sending its clip
    /// events to the scripts of its object at their times, as Unity's animation events do.</summary>
    public class Animator : Behaviour
    {
        public float clipLength = 1f;
        public bool loop;
        public List<AnimationEvent> events = new List<AnimationEvent>();
        private float clipTime;
        private int nextEvent;

        /// <summary>One clip: a parameter chooses no other state here.</summary>
        public void SetInteger(string name, int value) { }

        /// <summary>
        /// Restarts the one clip at once, where Unity only sets a trigger parameter for the state
        /// machine's transitions to consume.
        /// </summary>
        public void SetTrigger(string name) => Replay();

        /// <summary>
        /// The layer index is ignored and the length is always clipLength, whatever state Unity
        /// would report.
        /// </summary>
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) => new AnimatorStateInfo { length = clipLength };

        private void OnEnable() => Replay();

        private void Replay()
        {
            clipTime = 0f;
            nextEvent = 0;
        }

        private void Update()
        {
            clipTime += Time.deltaTime;
            List<AnimationEvent> ordered = events.OrderBy(e => e.time).ToList();
            while (nextEvent < ordered.Count && ordered[nextEvent].time <= clipTime && isActiveAndEnabled)
            {
                Fire(ordered[nextEvent++]);
            }
            if (loop && clipTime >= clipLength) Replay();
        }

        private void Fire(AnimationEvent e)
        {
            foreach (MonoBehaviour script in gameObject.components.OfType<MonoBehaviour>().ToList())
            {
                MethodInfo m = Engine.FindMethod(script.GetType(), e.functionName, false);
                // A method that no script has is skipped without a word, where Unity logs an error
                // that the animation event has no receiver.
                if (m == null) continue;
                Type p = m.GetParameters().FirstOrDefault()?.ParameterType;
                object[] args = p == null ? null : new object[] { p == typeof(int) ? e.intParameter : (object)e.floatParameter };
                Engine.Call(script, m, args);
            }
        }
    }
}
