// Stand-in for Unity's AudioClip, AudioSource, Resources, PlayerPrefs, Application, Input, KeyCode, SceneManager and Advertisement.
using System;
using System.Collections.Generic;
using static System.Globalization.CultureInfo;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;

namespace UnityEngine
{
    public sealed class AudioClip : Object
    {
        private AudioClip() { }

        public float length { get; private set; }

        // The length from the header of a RIFF/WAVE file: its data bytes over its bytes a second.
        internal static AudioClip FromWav(string name, byte[] b)
        {
            if (b.Length < 12 || Ascii(b, 0) != "RIFF" || Ascii(b, 8) != "WAVE")
                return null;
            int byteRate = 0, dataSize = -1;
            for (int pos = 12; pos + 8 <= b.Length;)
            {
                int size = BitConverter.ToInt32(b, pos + 4);
                string id = Ascii(b, pos);
                if (id == "fmt ")
                    byteRate = BitConverter.ToInt32(b, pos + 16);
                else if (id == "data")
                    dataSize = size;
                pos += 8 + size + (size & 1); // chunks are padded to an even size
            }
            return byteRate <= 0 || dataSize < 0 ? null : new AudioClip { name = name, length = (float)dataSize / byteRate };
        }

        private static string Ascii(byte[] b, int offset) => Encoding.ASCII.GetString(b, offset, 4);
    }

    // Plays in simulated time: isPlaying holds until the clip's length has passed.
    public class AudioSource : Behaviour
    {
        private float m_Volume = 1f;
        [NonSerialized] private bool playing;
        [NonSerialized] private float endTime;

        // Not Unity's API: raised on each Play and PlayOneShot.
        public static event Action<AudioSource, AudioClip> Played;

        public AudioClip clip { get; set; }
        public bool playOnAwake { get; set; } = true;
        public bool mute { get; set; }

        public float volume { get => m_Volume; set => m_Volume = value < 0f ? 0f : (value > 1f ? 1f : value); }

        // Audio plays in real time, whatever the time scale.
        public bool isPlaying => playing = playing && clip != null && Time.unscaledTime < endTime;

        // Unity starts a play-on-awake source whenever it is enabled.
        private void OnEnable()
        {
            if (playOnAwake && clip != null)
                Play();
        }

        private void OnDisable() => playing = false;

        public void Play()
        {
            if (!isActiveAndEnabled)
                Debug.LogWarning("Can not play a disabled audio source");
            else if (clip != null)
            {
                playing = true;
                endTime = Time.unscaledTime + clip.length;
                Played?.Invoke(this, clip);
            }
        }

        public void Stop() => playing = false;

        public void PlayOneShot(AudioClip clip)
        {
            if (clip == null)
                Debug.LogWarning("PlayOneShot was called with a null AudioClip.");
            else if (!isActiveAndEnabled)
                Debug.LogWarning("Can not play a disabled audio source");
            else
                Played?.Invoke(this, clip);
        }
    }

    // AudioClips from Resources/<path>.wav beside the program, each loaded once.
    public static class Resources
    {
        private static readonly Dictionary<string, AudioClip> cache = new();

        public static T Load<T>(string path) where T : Object
        {
            if (!cache.TryGetValue(path, out AudioClip clip))
            {
                // Only a .wav file under Resources beside the program becomes an asset in this
                // stub, so Load gives null for any type other than AudioClip, unlike Unity, which
                // loads any asset kind kept in a Resources folder.
                string file = Path.Combine(AppContext.BaseDirectory, "Resources", path + ".wav");
                clip = File.Exists(file) ? AudioClip.FromWav(Path.GetFileNameWithoutExtension(file), File.ReadAllBytes(file)) : null;
                cache[path] = clip;
            }
            return clip as T;
        }
    }

    // Read at first use (and when GAME_PREFS_FILE changes), written by Save. Lines: "<i|f|s> <key> <value>", strings in Base64.
    public static class PlayerPrefs
    {
        private static Dictionary<string, object> values;
        private static string loadedPath;

        private static Dictionary<string, object> Values
        {
            get
            {
                string env = Environment.GetEnvironmentVariable("GAME_PREFS_FILE");
                string path = !string.IsNullOrEmpty(env) ? Path.GetFullPath(env)
                    : Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData, Environment.SpecialFolderOption.DoNotVerify), "Game", "prefs.txt");
                if (values == null || path != loadedPath)
                {
                    values = Read(path);
                    loadedPath = path;
                }
                return values;
            }
        }

        private static Dictionary<string, object> Read(string path)
        {
            Dictionary<string, object> result = new();
            foreach (string line in File.Exists(path) ? File.ReadAllLines(path) : [])
            {
                string[] p = line.Split(' ');
                if (p.Length != 3)
                    continue;
                string key = Text(p[1]);
                if (p[0] == "i")
                    result[key] = int.Parse(p[2], InvariantCulture);
                else if (p[0] == "f")
                    result[key] = float.Parse(p[2], InvariantCulture);
                else
                    result[key] = Text(p[2]);
            }
            return result;
        }

        private static string Base64(string s) => Convert.ToBase64String(Encoding.UTF8.GetBytes(s));
        private static string Text(string base64) => Encoding.UTF8.GetString(Convert.FromBase64String(base64));

        public static bool HasKey(string key) => Values.ContainsKey(key);
        public static void SetInt(string key, int value) => Values[key] = value;
        public static void SetFloat(string key, float value) => Values[key] = value;
        public static void SetString(string key, string value) => Values[key] = value ?? string.Empty;

        public static int GetInt(string key) => Values.TryGetValue(key, out object v) && v is int i ? i : 0;
        public static float GetFloat(string key, float defaultValue) => Values.TryGetValue(key, out object v) && v is float f ? f : defaultValue;
        public static string GetString(string key, string defaultValue) => Values.TryGetValue(key, out object v) && v is string s ? s : defaultValue;
        public static string GetString(string key) => GetString(key, string.Empty);
        public static void DeleteAll() => Values.Clear();

        public static void Save()
        {
            Dictionary<string, object> current = Values;
            StringBuilder sb = new();
            foreach (string key in current.Keys.OrderBy(k => k, StringComparer.Ordinal))
            {
                object v = current[key];
                sb.Append(v is int ? "i " : v is float ? "f " : "s ").Append(Base64(key)).Append(' ')
                    .Append(v is int i ? i.ToString(InvariantCulture) : v is float f ? f.ToString("R", InvariantCulture) : Base64((string)v))
                    .Append('\n');
            }
            Directory.CreateDirectory(Path.GetDirectoryName(loadedPath));
            File.WriteAllText(loadedPath, sb.ToString());
        }
    }

    public static class Application
    {
        public static void LoadLevel(string name) => Engine.LoadScene(name);

        /// <summary>
        /// In this stub the URL is only printed to the console, unlike Unity, which opens it with
        /// the system's handler such as a browser.
        /// </summary>
        public static void OpenURL(string url) => Console.Out.WriteLine("Open URL: " + url);

        // A blank 1080x1920 PNG.
        public static void CaptureScreenshot(string filename)
        {
            // In this stub the image is always black and always 1080x1920, unlike Unity, which
            // saves what the game view has rendered, at its own resolution.
            MemoryStream png = new(), idat = new();
            png.Write([0x89, (byte)'P', (byte)'N', (byte)'G', 0x0D, 0x0A, 0x1A, 0x0A]);
            // 8-bit RGB, deflate, adaptive filtering, no interlace.
            Chunk(png, "IHDR", [.. BigEndian(1080), .. BigEndian(1920), 8, 2, 0, 0, 0]);
            using (ZLibStream zlib = new ZLibStream(idat, CompressionLevel.Optimal, true))
            {
                byte[] row = new byte[1 + 1080 * 3]; // filter type 0, then three zero bytes a pixel
                for (int y = 0; y < 1920; y++)
                    zlib.Write(row);
            }
            Chunk(png, "IDAT", idat.ToArray());
            Chunk(png, "IEND", []);
            File.WriteAllBytes(filename, png.ToArray());
            Console.Out.WriteLine("Screenshot: " + filename);
        }

        private static void Chunk(Stream s, string type, byte[] data)
        {
            byte[] body = [.. Encoding.ASCII.GetBytes(type), .. data];
            uint crc = 0xFFFFFFFFu; // CRC-32 of the type and data
            foreach (byte b in body)
            {
                crc ^= b;
                for (int k = 0; k < 8; k++)
                    crc = (crc & 1) != 0 ? 0xEDB88320u ^ (crc >> 1) : crc >> 1;
            }
            s.Write([.. BigEndian((uint)data.Length), .. body, .. BigEndian(~crc)]);
        }

        private static byte[] BigEndian(uint v) => [(byte)(v >> 24), (byte)(v >> 16), (byte)(v >> 8), (byte)v];
    }

    public enum KeyCode
    {
        Tab = 9, Return = 13, Escape = 27, Space = 32,
        Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        UpArrow = 273, DownArrow, RightArrow, LeftArrow
    }

    // Keys and axes set by the host; down and up last the frame after a press or release.
    public static class Input
    {
        private static readonly HashSet<KeyCode> held = new(), down = new(), up = new();
        private static readonly Dictionary<string, float> axes = new();

        public static bool GetKey(KeyCode key) => held.Contains(key);
        public static bool GetKeyDown(KeyCode key) => down.Contains(key);
        public static bool GetKeyUp(KeyCode key) => up.Contains(key);

        // Unsmoothed: keys first, else the value the host set.
        public static float GetAxis(string axisName)
        {
            float keys = axisName == "Horizontal" ? Keys(KeyCode.RightArrow, KeyCode.D) - Keys(KeyCode.LeftArrow, KeyCode.A)
                : axisName == "Vertical" ? Keys(KeyCode.UpArrow, KeyCode.W) - Keys(KeyCode.DownArrow, KeyCode.S)
                : axisName == "Jump" ? Keys(KeyCode.Space, KeyCode.Space) : 0f;
            if (keys != 0f)
                return keys;
            return axes.TryGetValue(axisName, out float value) ? value : 0f;
        }

        private static float Keys(KeyCode a, KeyCode b) => held.Contains(a) || held.Contains(b) ? 1f : 0f;

        // Not Unity's API: PressKey, ReleaseKey, SetAxis (kept until set again), EndFrame (by Engine).
        public static void PressKey(KeyCode key) { if (held.Add(key)) down.Add(key); }

        public static void ReleaseKey(KeyCode key) { if (held.Remove(key)) up.Add(key); }

        public static void SetAxis(string axisName, float value) => axes[axisName] = value;

        public static void ResetInputAxes()
        {
            EndFrame();
            held.Clear();
            axes.Clear();
        }

        internal static void EndFrame()
        {
            down.Clear();
            up.Clear();
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        public static AsyncOperation LoadSceneAsync(string sceneName) => Engine.LoadScene(sceneName);
    }
}

namespace UnityEngine.Advertisements
{
    public static class Advertisement
    {
        /// <summary>
        /// Always true in this stub, whatever the placement, unlike Unity Ads, which reports
        /// whether an ad for that placement has loaded.
        /// </summary>
        public static bool IsReady(string placementId) => true;
        /// <summary>
        /// No ad is shown in this stub; the placement is only printed.
        /// </summary>
        public static void Show(string placementId) => Console.Out.WriteLine("Ad: " + placementId);
    }
}
