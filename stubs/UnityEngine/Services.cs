// Stand-in for Unity's services (Application, Screen, Debug, PlayerPrefs, JsonUtility, Resources,
// AudioClip, AudioSource, Texture2D, Sprite, WWW): what the game calls, done for real on this machine;
// what Unity shows or plays on a device is printed.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Text.Json;
using System.Threading.Tasks;

namespace UnityEngine
{
    public enum RuntimePlatform { LinuxPlayer, OSXPlayer, IPhonePlayer, Android }

    public static class Application
    {
        public static int targetFrameRate;
        // The folder for saved data: the host points it where it wants.
        public static string persistentDataPath { get; set; } = Environment.CurrentDirectory;
        /// <summary>
        /// Always reports LinuxPlayer, whatever machine runs the code.
        /// </summary>
        public static RuntimePlatform platform => RuntimePlatform.LinuxPlayer;
        public static void OpenURL(string url) => Console.WriteLine("[open] " + url);
    }

    public static class Screen
    {
        /// <summary>
        /// A plain field that changes no window, unlike Unity's Screen.fullScreen.
        /// </summary>
        public static bool fullScreen;
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine("[log] " + message);
        public static void LogError(object message) => Console.WriteLine("[error] " + message);
    }

    // Kept as JSON in a file under Application.persistentDataPath.
    public static class PlayerPrefs
    {
        static string _file;
        static Dictionary<string, string> _values;

        static Dictionary<string, string> Values
        {
            get
            {
                string file = Path.Combine(Application.persistentDataPath, "playerprefs.json");
                if (file != _file)
                {
                    _file = file;
                    _values = File.Exists(file) ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(file)) : new Dictionary<string, string>();
                }
                return _values;
            }
        }

        public static bool HasKey(string key) => Values.ContainsKey(key);
        public static int GetInt(string key) => Values.TryGetValue(key, out var value) && int.TryParse(value, out var number) ? number : 0;
        public static void SetInt(string key, int value) => SetString(key, value.ToString());

        public static void SetString(string key, string value)
        {
            Values[key] = value;
            Directory.CreateDirectory(Application.persistentDataPath);
            // Writes the whole file on every set, while Unity writes PlayerPrefs to disk on Save
            // or at quit.
            File.WriteAllText(_file, JsonSerializer.Serialize(_values));
        }
    }

    public static class JsonUtility
    {
        static readonly JsonSerializerOptions Options = new JsonSerializerOptions { IncludeFields = true };
        /// <summary>
        /// System.Text.Json also writes public properties, which Unity's JsonUtility skips, since
        /// it keeps public and [SerializeField] fields only.
        /// </summary>
        public static string ToJson(object obj) => JsonSerializer.Serialize(obj, obj.GetType(), Options);
        public static T FromJson<T>(string json) => JsonSerializer.Deserialize<T>(json, Options);
    }

    public static class Resources
    {
        static readonly Dictionary<string, Object> _assets = new Dictionary<string, Object>();

        // The host's part: the prefabs that Unity would load from the project's Resources folder.
        public static void Register(string path, Object asset) => _assets[path] = asset;

        public static T Load<T>(string path) where T : Object
        {
            if (_assets.TryGetValue(path, out var asset)) return asset as T;
            string dir = Path.Combine(AppContext.BaseDirectory, "Resources", Path.GetDirectoryName(path));
            string file = Directory.Exists(dir) ? Directory.GetFiles(dir, Path.GetFileName(path) + ".*").FirstOrDefault() : null;
            // Besides registered assets, only an AudioClip can be found on disk; any other type
            // gives null, while Unity loads any asset type.
            return file != null && typeof(T) == typeof(AudioClip) ? new AudioClip(file) as T : null;
        }
    }

    public class AudioClip : Object
    {
        public readonly float length;

        internal AudioClip(string file)
        {
            name = Path.GetFileNameWithoutExtension(file);
            byte[] wav = File.ReadAllBytes(file);
            int byteRate = BitConverter.ToInt32(wav, 28);
            length = byteRate > 0 ? (wav.Length - 44f) / byteRate : 0;
        }
    }

    public class AudioSource : Behaviour
    {
        float _end;
        public AudioClip clip;
        public bool isPlaying => Time.time < _end;

        public void Play()
        {
            if (clip == null) return;
            _end = Time.time + clip.length;
            Console.WriteLine("[sound] " + clip.name);
        }
    }

    public class Texture2D : Object
    {
        public int width, height;

        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
        }

        public bool LoadImage(byte[] data)
        {
            try
            {
                // Only the image size is read and no pixels are kept, while Unity's LoadImage
                // fills the texture with the decoded pixels.
                var image = StbImageSharp.ImageResult.FromMemory(data, StbImageSharp.ColorComponents.RedGreenBlueAlpha);
                (width, height) = (image.Width, image.Height);
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }
    }

    public class Sprite : Object
    {
        public Texture2D texture;
        public Rect rect;
        /// <summary>
        /// The pivot is ignored here; Unity stores it on the sprite.
        /// </summary>
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) => new Sprite { texture = texture, rect = rect };
    }

    // Downloads an http(s):// or file:// address; a coroutine that yields it waits for the end.
    public class WWW : CustomYieldInstruction
    {
        static readonly HttpClient Http = new HttpClient();
        readonly Task<byte[]> _download;

        public WWW(string url)
        {
            _download = url.StartsWith("file://") ? Task.Run(() => File.ReadAllBytesAsync(new Uri(url).LocalPath)) : Http.GetByteArrayAsync(url);
        }

        public override bool keepWaiting => !_download.IsCompleted;
        public string error => _download.IsFaulted ? _download.Exception.InnerException.Message : null;
        public byte[] bytes => _download.IsCompletedSuccessfully ? _download.Result : new byte[0];

        public Texture2D texture
        {
            get
            {
                var texture = new Texture2D(2, 2);
                texture.LoadImage(bytes);
                return texture;
            }
        }
    }
}
