// Stand-in for Unity's assets and renderers: Resources loading from the Resources folder beside the
// running assembly (TextAsset, AudioClip from .wav, Sprite/Texture2D from .png), JsonUtility, and the
// state-only AudioSource, ParticleSystem, Animation, SpriteRenderer and LineRenderer.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;

namespace UnityEngine
{
    public class TextAsset : Object
    {
        public string text { get; internal set; }
    }

    public class AudioClip : Object
    {
        public float length { get; internal set; }
    }

    public class Texture : Object
    {
        public int width { get; internal set; }
        public int height { get; internal set; }
    }

    public class Texture2D : Texture { }

    public class Sprite : Object
    {
        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) =>
            new Sprite { texture = texture, rect = rect, name = texture.name };
    }

    public static class Resources
    {
        private static readonly Dictionary<string, Object> _cache = new Dictionary<string, Object>();
        internal static string Root => Path.Combine(AppContext.BaseDirectory, "Resources");

        public static T Load<T>(string path) where T : Object
        {
            string key = typeof(T).Name + ":" + path;
            if (_cache.TryGetValue(key, out Object cached)) return (T)cached;
            string file = Extensions(typeof(T)).Select(e => Path.Combine(Root, path + e)).FirstOrDefault(File.Exists);
            T asset = file == null ? null : (T)Read(typeof(T), file);
            if (asset != null) _cache[key] = asset;
            return asset;
        }

        public static T[] LoadAll<T>(string path) where T : Object
        {
            string dir = Path.Combine(Root, path);
            if (!Directory.Exists(dir)) return new T[0];
            return Directory.GetFiles(dir, "*", SearchOption.AllDirectories).OrderBy(f => f, StringComparer.Ordinal)
                .Where(f => Extensions(typeof(T)).Contains(Path.GetExtension(f)))
                .Select(f => Load<T>(Path.ChangeExtension(Path.GetRelativePath(Root, f), null).Replace('\\', '/')))
                .ToArray();
        }

        private static string[] Extensions(Type type)
        {
            if (type == typeof(TextAsset)) return new[] { ".txt", ".json", ".bytes" };
            if (type == typeof(AudioClip)) return new[] { ".wav" };
            return new[] { ".png" };
        }

        private static Object Read(Type type, string file)
        {
            string name = Path.GetFileNameWithoutExtension(file);
            byte[] data = File.ReadAllBytes(file);
            if (type == typeof(TextAsset)) return new TextAsset { name = name, text = System.Text.Encoding.UTF8.GetString(data) };
            if (type == typeof(AudioClip))
            {
                int byteRate = BitConverter.ToInt32(data, 28);
                int dataSize = BitConverter.ToInt32(data, data.Length >= 44 ? 40 : 0);
                return new AudioClip { name = name, length = byteRate > 0 ? (float)dataSize / byteRate : 0 };
            }
            Texture2D tex = new Texture2D { name = name, width = BigEndian(data, 16), height = BigEndian(data, 20) };
            if (type == typeof(Texture2D)) return tex;
            return Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), new Vector2(0.5f, 0.5f));
        }

        private static int BigEndian(byte[] d, int i) => d[i] << 24 | d[i + 1] << 16 | d[i + 2] << 8 | d[i + 3];
    }

    public static class JsonUtility
    {
        /// <summary>
        /// System.Text.Json with IncludeFields fills public fields and public settable properties
        /// but leaves private fields alone; Unity's JsonUtility fills public and [SerializeField]
        /// private fields, ignores properties, and rejects JSON whose top level is an array.
        /// </summary>
        public static T FromJson<T>(string json) =>
            JsonSerializer.Deserialize<T>(json, new JsonSerializerOptions { IncludeFields = true });
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1;
        public bool loop;
        /// <summary>
        /// Nothing in this class reads playOnAwake, so a source here never starts by itself; Unity
        /// starts playing the clip on awake when the flag is true.
        /// </summary>
        public bool playOnAwake = true;
        public bool mute;
        private bool _playing;
        private float _startedAt;

        public bool isPlaying => _playing && clip != null && (loop || Time.realtime - _startedAt < clip.length);

        public void Play()
        {
            _playing = true;
            _startedAt = Time.realtime;
        }

        public void Stop() => _playing = false;
    }

    public class ParticleSystem : Component
    {
        internal float duration = 1;
        internal bool loop;
        private bool _playing;
        private float _startedAt;

        public bool isPlaying => _playing && (loop || Time.time - _startedAt < duration);

        public void Play()
        {
            _playing = true;
            _startedAt = Time.time;
        }

        public void Stop() => _playing = false;
        public void Clear() { }
    }

    public class Animation : Behaviour
    {
        private string _playing;

        public bool isPlaying => _playing != null;

        public bool Play() => Play("default");

        /// <summary>
        /// Any name is accepted, Play always returns true and isPlaying stays true until Stop;
        /// Unity returns false when no clip of that name exists and clears isPlaying once a
        /// non-looping clip ends.
        /// </summary>
        public bool Play(string animation)
        {
            _playing = animation;
            return true;
        }

        public void Stop() => _playing = null;
    }

    public class Material : Object
    {
        public Color color = Color.white;
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        public int sortingOrder;
        [NonSerialized] private Material _material;

        public Material material => _material ?? (_material = new Material());
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
    }

    public class LineRenderer : Renderer
    {
        internal Vector3[] positions = new Vector3[0];

        public int positionCount
        {
            get => positions.Length;
            set => Array.Resize(ref positions, value);
        }

        public void SetPosition(int index, Vector3 position) => positions[index] = position;
    }
}
