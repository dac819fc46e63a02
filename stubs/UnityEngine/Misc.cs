// Stand-in for the game engine's scripting API (not the engine): rendering data without a renderer,
// sound as log lines, input set by the start, saved settings, resources and web requests.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
    public class Sprite : Object
    {
        public Bounds bounds { get; private set; }

        public Sprite(string name, float width = 1f, float height = 1f)
        {
            this.name = name;
            bounds = new Bounds(Vector3.zero, new Vector3(width, height, 0));
        }
    }

    public class Material : Object
    {
        private readonly Dictionary<int, float> floats = new Dictionary<int, float>();

        public void SetFloat(int id, float value) { floats[id] = value; }

        public float GetFloat(int id) { return floats.TryGetValue(id, out float v) ? v : 0f; }
    }

    public static class Shader
    {
        public static int PropertyToID(string name) { return Animator.StringToHash(name); }
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        public int sortingOrder;
        private Material instance;

        public Material material { get { return instance ?? (instance = new Material()); } set { instance = value; } }

        /// <summary>
        /// Gives a zero-size box at the transform position, unlike Unity, where a renderer's bounds
        /// enclose what it draws.
        /// </summary>
        public virtual Bounds bounds { get { return new Bounds(transform.position, Vector3.zero); } }

        internal override Component CloneFor(GameObject owner)
        {
            var r = (Renderer)base.CloneFor(owner);
            r.instance = null;
            return r;
        }
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;

        public override Bounds bounds
        {
            get
            {
                // Scales the sprite size by lossyScale and ignores rotation, so a turned sprite
                // keeps an unturned box, unlike Unity's world-space bounds.
                Vector3 size = sprite ? Vector3.Scale(sprite.bounds.size, transform.lossyScale) : Vector3.zero;
                return new Bounds(transform.position, new Vector3(Math.Abs(size.x), Math.Abs(size.y), 0));
            }
        }
    }

    public class TextMesh : Component
    {
        public string text = "";
    }

    public class AudioClip : Object
    {
        public AudioClip(string name) { this.name = name; }
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool mute;

        /// <summary>No sound output: one log line a sound, unless muted.</summary>
        public void Play()
        {
            if (!mute) Debug.Log("Sound: " + (clip ? clip.name : name));
        }

        public void Stop() { }
    }

    public class Camera : Behaviour
    {
        public float aspect = 16f / 9f;
        public float orthographicSize = 5f;

        public static Camera main
        {
            get { return GameObject.FindGameObjectWithTag("MainCamera")?.GetComponent<Camera>(); }
        }
    }

    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
        public const int SystemSetting = -2;
    }

    public static class Screen
    {
        public static int sleepTimeout = SleepTimeout.SystemSetting;
    }

    public enum RuntimePlatform { WindowsEditor, LinuxPlayer, Android, IPhonePlayer }

    public static class Application
    {
        public static RuntimePlatform platform = RuntimePlatform.Android;
        public static bool isShowingSplashScreen = false;
        public static int targetFrameRate = -1;

        /// <summary>Settings and saves go to the folder that GAME_DATA names.</summary>
        public static string persistentDataPath
        {
            get
            {
                return Environment.GetEnvironmentVariable("GAME_DATA") ?? Path.Combine(
                    Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "endless-runner");
            }
        }

        /// <summary>
        /// Only logs the address, where Unity opens it in the system browser.
        /// </summary>
        public static void OpenURL(string url) { Debug.Log("OpenURL: " + url); }
    }

    public enum FullScreenMovieControlMode { Full, Minimal, CancelOnInput, Hidden }

    public enum FullScreenMovieScalingMode { None, AspectFit, AspectFill, Fill }

    public static class Handheld
    {
        public static void PlayFullScreenMovie(string path, Color bgColor, FullScreenMovieControlMode controlMode, FullScreenMovieScalingMode scalingMode)
        {
            // Only logs the path and ignores the colour and both modes, where Unity plays the
            // movie.
            Debug.Log("Movie: " + path);
        }
    }

    public static class Gizmos
    {
        public static void DrawWireCube(Vector3 center, Vector3 size) { }
    }

    public enum KeyCode
    {
        None, Space, Return, Escape, UpArrow, DownArrow, LeftArrow, RightArrow,
        Keypad0, Keypad1, Keypad2, Keypad3, Keypad4, Keypad5, Keypad6, Keypad7, Keypad8, Keypad9, KeypadPlus, KeypadMinus,
        A, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z
    }

    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public struct Touch
    {
        public Vector2 position { get; set; }
        public TouchPhase phase { get; set; }
    }

    /// <summary>Input that the start sets for the next frame.</summary>
    public static class Input
    {
        private static HashSet<KeyCode> pressed = new HashSet<KeyCode>(), down = new HashSet<KeyCode>();
        private static Touch[] nextTouches = new Touch[0];

        public static bool multiTouchEnabled = true;
        public static Touch[] touches { get; private set; } = new Touch[0];

        /// <summary>
        /// Both read the set filled by the last BeginFrame, so a key from PressKey counts for one
        /// frame only; in Unity, GetKey stays true while the key is held.
        /// </summary>
        public static bool GetKey(KeyCode key) { return down.Contains(key); }
        public static bool GetKeyDown(KeyCode key) { return down.Contains(key); }

        public static void PressKey(KeyCode key) { pressed.Add(key); }
        public static void SetTouches(params Touch[] t) { nextTouches = t; }

        internal static void BeginFrame()
        {
            down = pressed;
            pressed = new HashSet<KeyCode>();
            touches = nextTouches;
            nextTouches = new Touch[0];
        }

        internal static void EndFrame()
        {
            down = new HashSet<KeyCode>();
            touches = new Touch[0];
        }

        internal static void Reset()
        {
            pressed = new HashSet<KeyCode>();
            nextTouches = new Touch[0];
            EndFrame();
        }
    }

    /// <summary>Settings kept in a file in the data folder, written on each change.</summary>
    public static class PlayerPrefs
    {
        private static Dictionary<string, int> values;

        private static string FilePath { get { return Path.Combine(Application.persistentDataPath, "prefs.txt"); } }

        private static Dictionary<string, int> Values
        {
            get
            {
                if (values == null)
                    values = File.Exists(FilePath)
                        ? File.ReadAllLines(FilePath).Select(l => l.Split('=')).Where(p => p.Length == 2).ToDictionary(p => p[0], p => int.Parse(p[1]))
                        : new Dictionary<string, int>();
                return values;
            }
        }

        public static int GetInt(string key, int defaultValue = 0) { return Values.TryGetValue(key, out int v) ? v : defaultValue; }

        public static void SetInt(string key, int value)
        {
            Values[key] = value;
            Directory.CreateDirectory(Application.persistentDataPath);
            File.WriteAllLines(FilePath, values.Select(p => p.Key + "=" + p.Value));
        }

        internal static void Reset() { values = null; }
    }

    public class TextAsset : Object
    {
        public string text { get; internal set; }
    }

    /// <summary>Loads from the Resources folder beside the program: a file a sprite, named after it.</summary>
    public static class Resources
    {
        private static string Root { get { return Path.Combine(AppContext.BaseDirectory, "Resources"); } }

        public static T[] LoadAll<T>(string path) where T : Object
        {
            string dir = Path.Combine(Root, path);
            // Only sprites load, one per file of any kind, named after the file without its
            // extension and sized 1 by 1. Any other type gives an empty array, where Unity loads
            // assets of the requested type.
            if (typeof(T) != typeof(Sprite) || !Directory.Exists(dir)) return new T[0];
            return Directory.GetFiles(dir).OrderBy(f => f, StringComparer.Ordinal)
                .Select(f => (T)(Object)new Sprite(Path.GetFileNameWithoutExtension(f))).ToArray();
        }

        public static T Load<T>(string path) where T : Object
        {
            string dir = Path.GetDirectoryName(Path.Combine(Root, path));
            string file = Directory.Exists(dir) ? Directory.GetFiles(dir, Path.GetFileName(path) + ".*").FirstOrDefault() : null;
            // Only TextAsset loads, from the first file whose name matches with any extension;
            // other types give null even when a file exists, unlike Unity.
            if (file == null || typeof(T) != typeof(TextAsset)) return null;
            return (T)(Object)new TextAsset { name = Path.GetFileName(path), text = File.ReadAllText(file) };
        }
    }

    public class WWWForm
    {
        private readonly List<string> fields = new List<string>();

        public void AddField(string fieldName, string value) { fields.Add(Uri.EscapeDataString(fieldName) + "=" + Uri.EscapeDataString(value ?? "")); }

        public void AddField(string fieldName, int i) { AddField(fieldName, i.ToString()); }

        public byte[] data { get { return Encoding.UTF8.GetBytes(string.Join("&", fields)); } }
    }

    /// <summary>A form POST with HttpClient; the standard http_proxy setting applies.</summary>
    public class WWW
    {
        private static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };
        private readonly Task<(string error, string text)> request;

        public WWW(string url, byte[] postData, Dictionary<string, string> headers)
        {
            var message = new HttpRequestMessage(HttpMethod.Post, url) { Content = new ByteArrayContent(postData) };
            message.Content.Headers.TryAddWithoutValidation("Content-Type", "application/x-www-form-urlencoded");
            foreach (var h in headers) message.Headers.TryAddWithoutValidation(h.Key, h.Value);
            request = Send(message);
        }

        private static async Task<(string, string)> Send(HttpRequestMessage message)
        {
            try
            {
                HttpResponseMessage response = await client.SendAsync(message);
                string body = await response.Content.ReadAsStringAsync();
                return response.IsSuccessStatusCode ? (null, body) : ((int)response.StatusCode + " " + response.ReasonPhrase, body);
            }
            catch (Exception e)
            {
                return (e.Message, "");
            }
        }

        internal void Wait() { request.Wait(); }
        public string error { get { return request.Result.error; } }
        public string text { get { return request.Result.text; } }
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        /// <summary>Takes effect at the end of the frame, through the builder that the start registered.</summary>
        public static void LoadScene(string sceneName) { Engine.RequestLoad(sceneName); }
    }
}
