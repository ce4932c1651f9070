// Stand-in for Unity's engine services: AudioClip, AudioSource, Resources, PlayerPrefs, Application,
// Input and KeyCode (UnityEngine), SceneManager (UnityEngine.SceneManagement) and Advertisement
// (UnityEngine.Advertisements). Sound is timed, not heard; prefs live in a file; keys, axes, URLs,
// screenshots and ads come from or go to the host.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.IO.Compression;
using System.Text;

namespace UnityEngine
{
    /// <summary>Sound data described by its WAV header: how long it plays, nothing to hear.</summary>
    public sealed class AudioClip : Object
    {
        private int m_Samples;
        private int m_Frequency;
        private int m_Channels;

        private AudioClip()
        {
        }

        /// <summary>Samples per channel.</summary>
        public int samples
        {
            get { return m_Samples; }
        }

        public int frequency
        {
            get { return m_Frequency; }
        }

        public int channels
        {
            get { return m_Channels; }
        }

        /// <summary>Seconds.</summary>
        public float length
        {
            get { return m_Frequency > 0 ? (float)m_Samples / m_Frequency : 0f; }
        }

        /// <summary>A clip of lengthSamples samples per channel (the stream flag is ignored).</summary>
        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            if (lengthSamples < 0 || channels <= 0 || frequency <= 0)
            {
                throw new ArgumentException("AudioClip.Create needs lengthSamples >= 0, channels > 0 and frequency > 0");
            }
            AudioClip clip = new AudioClip();
            clip.name = name;
            clip.m_Samples = lengthSamples;
            clip.m_Channels = channels;
            clip.m_Frequency = frequency;
            return clip;
        }

        /// <summary>Reads the header of a RIFF/WAVE file; null if it is not one.</summary>
        internal static AudioClip FromWav(string name, byte[] bytes)
        {
            if (bytes.Length < 12 || Ascii(bytes, 0) != "RIFF" || Ascii(bytes, 8) != "WAVE")
            {
                return null;
            }
            int channels = 0;
            int frequency = 0;
            int blockAlign = 0;
            int bitsPerSample = 0;
            int byteRate = 0;
            long dataSize = -1;
            long factSamples = -1;
            int pos = 12;
            while (pos + 8 <= bytes.Length)
            {
                string id = Ascii(bytes, pos);
                long size = BitConverter.ToUInt32(bytes, pos + 4);
                int body = pos + 8;
                if (id == "fmt " && body + 16 <= bytes.Length)
                {
                    channels = BitConverter.ToUInt16(bytes, body + 2);
                    frequency = (int)BitConverter.ToUInt32(bytes, body + 4);
                    byteRate = (int)BitConverter.ToUInt32(bytes, body + 8);
                    blockAlign = BitConverter.ToUInt16(bytes, body + 12);
                    bitsPerSample = BitConverter.ToUInt16(bytes, body + 14);
                }
                else if (id == "fact" && body + 4 <= bytes.Length)
                {
                    factSamples = BitConverter.ToUInt32(bytes, body);
                }
                else if (id == "data")
                {
                    // A truncated file counts only the bytes it has.
                    dataSize = Math.Min(size, bytes.Length - body);
                }
                // Chunks are padded to an even size.
                long next = body + size + (size & 1);
                if (next > int.MaxValue)
                {
                    break;
                }
                pos = (int)next;
            }
            if (channels <= 0 || frequency <= 0 || dataSize < 0)
            {
                return null;
            }
            if (blockAlign <= 0)
            {
                blockAlign = channels * ((bitsPerSample + 7) / 8);
            }
            long samples;
            if (factSamples >= 0)
            {
                samples = factSamples;
            }
            else if (bitsPerSample > 0 && blockAlign > 0)
            {
                samples = dataSize / blockAlign;
            }
            else if (byteRate > 0)
            {
                samples = dataSize * frequency / byteRate;
            }
            else
            {
                return null;
            }
            return Create(name, (int)Math.Min(samples, int.MaxValue), channels, frequency, false);
        }

        private static string Ascii(byte[] bytes, int offset)
        {
            return offset + 4 <= bytes.Length ? Encoding.ASCII.GetString(bytes, offset, 4) : string.Empty;
        }
    }

    /// <summary>
    /// Plays clips in simulated time: isPlaying holds from Play until the clip's length has passed
    /// in scaled time (for ever with loop). Every Play and PlayOneShot raises Played.
    /// </summary>
    public class AudioSource : Behaviour
    {
        [SerializeField]
        private AudioClip m_Clip;
        [SerializeField]
        private bool m_PlayOnAwake = true;
        [SerializeField]
        private bool m_Mute;
        [SerializeField]
        private float m_Volume = 1f;
        [SerializeField]
        private bool m_Loop;

        [NonSerialized]
        private bool playing;
        [NonSerialized]
        private float endTime;

        /// <summary>Not Unity's API: raised on each Play (also play-on-awake) and PlayOneShot.</summary>
        public static event Action<AudioSource, AudioClip> Played;

        /// <summary>Not Unity's API: how many plays Played has reported.</summary>
        public static int PlayCount { get; private set; }

        public AudioClip clip
        {
            get { return m_Clip; }
            set { m_Clip = value; }
        }

        public bool playOnAwake
        {
            get { return m_PlayOnAwake; }
            set { m_PlayOnAwake = value; }
        }

        public bool mute
        {
            get { return m_Mute; }
            set { m_Mute = value; }
        }

        /// <summary>Kept within 0..1, as in Unity.</summary>
        public float volume
        {
            get { return m_Volume; }
            set { m_Volume = value < 0f ? 0f : (value > 1f ? 1f : value); }
        }

        public bool loop
        {
            get { return m_Loop; }
            set { m_Loop = value; }
        }

        public bool isPlaying
        {
            get
            {
                if (playing && !m_Loop && (m_Clip == null || Time.time >= endTime))
                {
                    playing = false;
                }
                return playing;
            }
        }

        private void OnEnable()
        {
            // Unity starts a play-on-awake source whenever it becomes enabled with a clip.
            if (m_PlayOnAwake && m_Clip != null)
            {
                Play();
            }
        }

        private void OnDisable()
        {
            playing = false;
        }

        /// <summary>Starts the clip from its beginning; a disabled source or no clip does nothing.</summary>
        public void Play()
        {
            if (!isActiveAndEnabled)
            {
                Debug.LogWarning("Can not play a disabled audio source");
                return;
            }
            if (m_Clip == null)
            {
                return;
            }
            playing = true;
            endTime = Time.time + m_Clip.length;
            Report(m_Clip);
        }

        public void Stop()
        {
            playing = false;
        }

        /// <summary>Plays clip over whatever is playing; isPlaying does not change.</summary>
        public void PlayOneShot(AudioClip clip)
        {
            PlayOneShot(clip, 1f);
        }

        public void PlayOneShot(AudioClip clip, float volumeScale)
        {
            if (clip == null)
            {
                Debug.LogWarning("PlayOneShot was called with a null AudioClip.");
                return;
            }
            if (!isActiveAndEnabled)
            {
                Debug.LogWarning("Can not play a disabled audio source");
                return;
            }
            Report(clip);
        }

        private void Report(AudioClip played)
        {
            PlayCount++;
            Action<AudioSource, AudioClip> handler = Played;
            if (handler != null)
            {
                handler(this, played);
            }
        }
    }

    /// <summary>
    /// Loads assets from the Resources folder next to the program (AppContext.BaseDirectory):
    /// AudioClips from &lt;path&gt;.wav. Paths are found case-insensitively, as in Unity, and a
    /// path loaded twice gives the same object.
    /// </summary>
    public static class Resources
    {
        private static readonly Dictionary<string, Object> cache = new Dictionary<string, Object>();

        public static T Load<T>(string path) where T : Object
        {
            return Load(path, typeof(T)) as T;
        }

        public static Object Load(string path)
        {
            return Load(path, typeof(Object));
        }

        public static Object Load(string path, Type systemTypeInstance)
        {
            if (path == null)
            {
                throw new ArgumentNullException("path");
            }
            if (systemTypeInstance == null)
            {
                throw new ArgumentNullException("systemTypeInstance");
            }
            // Only sounds are kept as files; asking for an Object looks for a sound too.
            if (!systemTypeInstance.IsAssignableFrom(typeof(AudioClip)))
            {
                return null;
            }
            string key = "AudioClip:" + path.Replace('\\', '/').Trim('/').ToLowerInvariant();
            Object cached;
            if (cache.TryGetValue(key, out cached) && cached != null)
            {
                return cached;
            }
            string file = FindFile(path, ".wav");
            if (file == null)
            {
                return null;
            }
            AudioClip clip = AudioClip.FromWav(Path.GetFileNameWithoutExtension(file), File.ReadAllBytes(file));
            if (clip == null)
            {
                Debug.LogWarning("Resources: " + file + " is not a WAV file");
                return null;
            }
            cache[key] = clip;
            return clip;
        }

        /// <summary>Resources/&lt;path&gt;&lt;extension&gt; under the program folder, any letter case.</summary>
        private static string FindFile(string path, string extension)
        {
            string[] parts = ("Resources/" + path.Replace('\\', '/').Trim('/') + extension).Split('/');
            string current = AppContext.BaseDirectory;
            for (int i = 0; i < parts.Length; i++)
            {
                if (parts[i].Length == 0 || parts[i] == "." || parts[i] == "..")
                {
                    return null;
                }
                bool last = i == parts.Length - 1;
                string exact = Path.Combine(current, parts[i]);
                if (last ? File.Exists(exact) : Directory.Exists(exact))
                {
                    current = exact;
                    continue;
                }
                if (!Directory.Exists(current))
                {
                    return null;
                }
                string found = null;
                IEnumerable<string> entries = last ? Directory.EnumerateFiles(current) : Directory.EnumerateDirectories(current);
                foreach (string entry in entries)
                {
                    if (string.Equals(Path.GetFileName(entry), parts[i], StringComparison.OrdinalIgnoreCase))
                    {
                        found = entry;
                        break;
                    }
                }
                if (found == null)
                {
                    return null;
                }
                current = found;
            }
            return current;
        }
    }

    /// <summary>
    /// Saved settings: in memory, read at first use from a file (the path in GAME_PREFS_FILE, else
    /// &lt;ApplicationData&gt;/Game/prefs.txt) and written to it by Save(). When GAME_PREFS_FILE
    /// changes, the next call reads the new file (unsaved values are dropped).
    /// File lines: "&lt;i|f|s&gt; &lt;key in Base64&gt; &lt;value&gt;", strings in Base64 (UTF-8).
    /// </summary>
    public static class PlayerPrefs
    {
        private static Dictionary<string, object> values;
        private static string loadedPath;

        internal static string FilePath
        {
            get
            {
                string env = Environment.GetEnvironmentVariable("GAME_PREFS_FILE");
                if (!string.IsNullOrEmpty(env))
                {
                    return Path.GetFullPath(env);
                }
                return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "Game", "prefs.txt");
            }
        }

        private static Dictionary<string, object> Values
        {
            get
            {
                string path = FilePath;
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
            Dictionary<string, object> result = new Dictionary<string, object>();
            if (!File.Exists(path))
            {
                return result;
            }
            foreach (string line in File.ReadAllLines(path))
            {
                string[] parts = line.Split(' ');
                if (parts.Length != 3)
                {
                    continue;
                }
                try
                {
                    string key = Encoding.UTF8.GetString(Convert.FromBase64String(parts[1]));
                    switch (parts[0])
                    {
                        case "i":
                            result[key] = int.Parse(parts[2], NumberStyles.Integer, CultureInfo.InvariantCulture);
                            break;
                        case "f":
                            result[key] = float.Parse(parts[2], NumberStyles.Float, CultureInfo.InvariantCulture);
                            break;
                        case "s":
                            result[key] = Encoding.UTF8.GetString(Convert.FromBase64String(parts[2]));
                            break;
                    }
                }
                catch (FormatException)
                {
                    // A damaged line is skipped; the rest of the file still loads.
                }
                catch (OverflowException)
                {
                }
            }
            return result;
        }

        private static string Base64(string s)
        {
            return Convert.ToBase64String(Encoding.UTF8.GetBytes(s));
        }

        private static void CheckKey(string key)
        {
            if (key == null)
            {
                throw new ArgumentNullException("key");
            }
        }

        public static void SetInt(string key, int value)
        {
            CheckKey(key);
            Values[key] = value;
        }

        public static void SetFloat(string key, float value)
        {
            CheckKey(key);
            Values[key] = value;
        }

        public static void SetString(string key, string value)
        {
            CheckKey(key);
            Values[key] = value ?? string.Empty;
        }

        /// <summary>The int stored under key; defaultValue if there is none or it has another type.</summary>
        public static int GetInt(string key, int defaultValue)
        {
            CheckKey(key);
            object v;
            return Values.TryGetValue(key, out v) && v is int ? (int)v : defaultValue;
        }

        public static int GetInt(string key)
        {
            return GetInt(key, 0);
        }

        public static float GetFloat(string key, float defaultValue)
        {
            CheckKey(key);
            object v;
            return Values.TryGetValue(key, out v) && v is float ? (float)v : defaultValue;
        }

        public static float GetFloat(string key)
        {
            return GetFloat(key, 0f);
        }

        public static string GetString(string key, string defaultValue)
        {
            CheckKey(key);
            object v;
            return Values.TryGetValue(key, out v) && v is string ? (string)v : defaultValue;
        }

        public static string GetString(string key)
        {
            return GetString(key, string.Empty);
        }

        public static bool HasKey(string key)
        {
            CheckKey(key);
            return Values.ContainsKey(key);
        }

        public static void DeleteKey(string key)
        {
            CheckKey(key);
            Values.Remove(key);
        }

        public static void DeleteAll()
        {
            Values.Clear();
        }

        /// <summary>Writes every key to the prefs file (creating its folder).</summary>
        public static void Save()
        {
            Dictionary<string, object> current = Values;
            StringBuilder sb = new StringBuilder();
            List<string> keys = new List<string>(current.Keys);
            keys.Sort(StringComparer.Ordinal);
            foreach (string key in keys)
            {
                object v = current[key];
                if (v is int)
                {
                    sb.Append("i ").Append(Base64(key)).Append(' ').Append(((int)v).ToString(CultureInfo.InvariantCulture));
                }
                else if (v is float)
                {
                    sb.Append("f ").Append(Base64(key)).Append(' ').Append(((float)v).ToString("R", CultureInfo.InvariantCulture));
                }
                else
                {
                    sb.Append("s ").Append(Base64(key)).Append(' ').Append(Base64((string)v));
                }
                sb.Append('\n');
            }
            string path = loadedPath;
            string dir = Path.GetDirectoryName(path);
            if (!string.IsNullOrEmpty(dir))
            {
                Directory.CreateDirectory(dir);
            }
            // Written beside the file and moved over it, so a crash never leaves half a file.
            string temp = path + ".tmp";
            File.WriteAllText(temp, sb.ToString(), new UTF8Encoding(false));
            File.Move(temp, path, true);
        }
    }

    public static class Application
    {
        /// <summary>Loads the scene at the start of the next frame.</summary>
        public static void LoadLevel(string name)
        {
            Engine.LoadScene(name);
        }

        /// <summary>Prints "Open URL: url" instead of opening it.</summary>
        public static void OpenURL(string url)
        {
            Console.Out.WriteLine("Open URL: " + url);
        }

        /// <summary>Ends the game: Engine.Quit (which saves PlayerPrefs).</summary>
        public static void Quit()
        {
            Engine.Quit();
        }

        internal const int ScreenWidth = 1080;
        internal const int ScreenHeight = 1920;

        /// <summary>
        /// Writes a blank (black) PNG of the screen size, 1080x1920, to filename (relative to the
        /// current directory) and prints "Screenshot: filename".
        /// </summary>
        public static void CaptureScreenshot(string filename)
        {
            File.WriteAllBytes(filename, Png.Blank(ScreenWidth, ScreenHeight));
            Console.Out.WriteLine("Screenshot: " + filename);
        }

        public static void CaptureScreenshot(string filename, int superSize)
        {
            int scale = superSize > 1 ? superSize : 1;
            File.WriteAllBytes(filename, Png.Blank(ScreenWidth * scale, ScreenHeight * scale));
            Console.Out.WriteLine("Screenshot: " + filename);
        }
    }

    /// <summary>Encodes a blank PNG (8-bit RGB, all black).</summary>
    internal static class Png
    {
        private static uint[] crcTable;

        internal static byte[] Blank(int width, int height)
        {
            MemoryStream png = new MemoryStream();
            png.Write(new byte[] { 0x89, (byte)'P', (byte)'N', (byte)'G', 0x0D, 0x0A, 0x1A, 0x0A }, 0, 8);

            byte[] header = new byte[13];
            WriteBigEndian(header, 0, (uint)width);
            WriteBigEndian(header, 4, (uint)height);
            header[8] = 8;  // bit depth
            header[9] = 2;  // color type: RGB
            header[10] = 0; // deflate
            header[11] = 0; // adaptive filtering
            header[12] = 0; // no interlace
            WriteChunk(png, "IHDR", header);

            MemoryStream compressed = new MemoryStream();
            using (ZLibStream zlib = new ZLibStream(compressed, CompressionLevel.Optimal, true))
            {
                // Each row: filter type 0, then three zero bytes a pixel.
                byte[] row = new byte[1 + width * 3];
                for (int y = 0; y < height; y++)
                {
                    zlib.Write(row, 0, row.Length);
                }
            }
            WriteChunk(png, "IDAT", compressed.ToArray());
            WriteChunk(png, "IEND", new byte[0]);
            return png.ToArray();
        }

        private static void WriteChunk(Stream s, string type, byte[] data)
        {
            byte[] head = new byte[8];
            WriteBigEndian(head, 0, (uint)data.Length);
            byte[] typeBytes = Encoding.ASCII.GetBytes(type);
            Array.Copy(typeBytes, 0, head, 4, 4);
            s.Write(head, 0, 8);
            s.Write(data, 0, data.Length);
            // The CRC covers the chunk type and its data.
            uint crc = 0xFFFFFFFFu;
            crc = UpdateCrc(crc, typeBytes);
            crc = UpdateCrc(crc, data);
            byte[] tail = new byte[4];
            WriteBigEndian(tail, 0, crc ^ 0xFFFFFFFFu);
            s.Write(tail, 0, 4);
        }

        private static uint UpdateCrc(uint crc, byte[] data)
        {
            if (crcTable == null)
            {
                uint[] table = new uint[256];
                for (uint n = 0; n < 256; n++)
                {
                    uint c = n;
                    for (int k = 0; k < 8; k++)
                    {
                        c = (c & 1) != 0 ? 0xEDB88320u ^ (c >> 1) : c >> 1;
                    }
                    table[n] = c;
                }
                crcTable = table;
            }
            for (int i = 0; i < data.Length; i++)
            {
                crc = crcTable[(crc ^ data[i]) & 0xFF] ^ (crc >> 8);
            }
            return crc;
        }

        private static void WriteBigEndian(byte[] b, int offset, uint v)
        {
            b[offset] = (byte)(v >> 24);
            b[offset + 1] = (byte)(v >> 16);
            b[offset + 2] = (byte)(v >> 8);
            b[offset + 3] = (byte)v;
        }
    }

    /// <summary>Unity's key codes (same numbers as Unity).</summary>
    public enum KeyCode
    {
        None = 0,
        Backspace = 8,
        Tab = 9,
        Clear = 12,
        Return = 13,
        Pause = 19,
        Escape = 27,
        Space = 32,
        Exclaim = 33,
        DoubleQuote = 34,
        Hash = 35,
        Dollar = 36,
        Ampersand = 38,
        Quote = 39,
        LeftParen = 40,
        RightParen = 41,
        Asterisk = 42,
        Plus = 43,
        Comma = 44,
        Minus = 45,
        Period = 46,
        Slash = 47,
        Alpha0 = 48,
        Alpha1 = 49,
        Alpha2 = 50,
        Alpha3 = 51,
        Alpha4 = 52,
        Alpha5 = 53,
        Alpha6 = 54,
        Alpha7 = 55,
        Alpha8 = 56,
        Alpha9 = 57,
        Colon = 58,
        Semicolon = 59,
        Less = 60,
        Equals = 61,
        Greater = 62,
        Question = 63,
        At = 64,
        LeftBracket = 91,
        Backslash = 92,
        RightBracket = 93,
        Caret = 94,
        Underscore = 95,
        BackQuote = 96,
        A = 97,
        B = 98,
        C = 99,
        D = 100,
        E = 101,
        F = 102,
        G = 103,
        H = 104,
        I = 105,
        J = 106,
        K = 107,
        L = 108,
        M = 109,
        N = 110,
        O = 111,
        P = 112,
        Q = 113,
        R = 114,
        S = 115,
        T = 116,
        U = 117,
        V = 118,
        W = 119,
        X = 120,
        Y = 121,
        Z = 122,
        Delete = 127,
        UpArrow = 273,
        DownArrow = 274,
        RightArrow = 275,
        LeftArrow = 276,
        Insert = 277,
        Home = 278,
        End = 279,
        PageUp = 280,
        PageDown = 281,
        F1 = 282,
        F2 = 283,
        F3 = 284,
        F4 = 285,
        F5 = 286,
        F6 = 287,
        F7 = 288,
        F8 = 289,
        F9 = 290,
        F10 = 291,
        F11 = 292,
        F12 = 293,
        RightShift = 303,
        LeftShift = 304,
        RightControl = 305,
        LeftControl = 306,
        RightAlt = 307,
        LeftAlt = 308,
        Mouse0 = 323,
        Mouse1 = 324,
        Mouse2 = 325
    }

    /// <summary>
    /// Keys and axes as the host sets them. A pressed key is down for the frame after the press and
    /// held until released; a released key is up for the frame after the release. "Horizontal" and
    /// "Vertical" follow the arrow keys and W/A/S/D (unsmoothed: GetAxis equals GetAxisRaw), else
    /// the value the host set; other axes are the value the host set (0 by default).
    /// </summary>
    public static class Input
    {
        private static readonly HashSet<KeyCode> held = new HashSet<KeyCode>();
        private static readonly HashSet<KeyCode> down = new HashSet<KeyCode>();
        private static readonly HashSet<KeyCode> up = new HashSet<KeyCode>();
        private static readonly Dictionary<string, float> axes = new Dictionary<string, float>();

        // The axes of Unity's default input settings; others are unknown until the host sets them.
        private static readonly HashSet<string> knownAxes = new HashSet<string>
        {
            "Horizontal", "Vertical", "Fire1", "Fire2", "Fire3", "Jump", "Mouse X", "Mouse Y",
            "Mouse ScrollWheel", "Submit", "Cancel"
        };

        public static bool GetKey(KeyCode key)
        {
            return held.Contains(key);
        }

        public static bool GetKeyDown(KeyCode key)
        {
            return down.Contains(key);
        }

        public static bool GetKeyUp(KeyCode key)
        {
            return up.Contains(key);
        }

        public static bool anyKey
        {
            get { return held.Count > 0; }
        }

        public static bool anyKeyDown
        {
            get { return down.Count > 0; }
        }

        /// <summary>An axis Unity's default settings do not define, and the host never set, throws.</summary>
        public static float GetAxisRaw(string axisName)
        {
            if (axisName == null)
            {
                throw new ArgumentNullException("axisName");
            }
            float keys = 0f;
            if (axisName == "Horizontal")
            {
                keys = KeyAxis(KeyCode.RightArrow, KeyCode.D) - KeyAxis(KeyCode.LeftArrow, KeyCode.A);
            }
            else if (axisName == "Vertical")
            {
                keys = KeyAxis(KeyCode.UpArrow, KeyCode.W) - KeyAxis(KeyCode.DownArrow, KeyCode.S);
            }
            else if (axisName == "Jump")
            {
                keys = KeyAxis(KeyCode.Space, KeyCode.Space);
            }
            if (keys != 0f)
            {
                return keys;
            }
            float value;
            if (axes.TryGetValue(axisName, out value))
            {
                return value;
            }
            if (!knownAxes.Contains(axisName))
            {
                throw new ArgumentException("Input Axis " + axisName + " is not setup.");
            }
            return 0f;
        }

        public static float GetAxis(string axisName)
        {
            return GetAxisRaw(axisName);
        }

        private static float KeyAxis(KeyCode a, KeyCode b)
        {
            return held.Contains(a) || held.Contains(b) ? 1f : 0f;
        }

        /// <summary>Not Unity's API: the host presses key (down next frame, held until released).</summary>
        public static void PressKey(KeyCode key)
        {
            if (held.Add(key))
            {
                down.Add(key);
            }
        }

        /// <summary>Not Unity's API: the host releases key (up next frame).</summary>
        public static void ReleaseKey(KeyCode key)
        {
            if (held.Remove(key))
            {
                up.Add(key);
            }
        }

        /// <summary>Not Unity's API: the host sets an axis; it keeps the value until set again.</summary>
        public static void SetAxis(string axisName, float value)
        {
            if (axisName == null)
            {
                throw new ArgumentNullException("axisName");
            }
            axes[axisName] = value;
        }

        /// <summary>Releases every key and zeroes every axis the host set (between tests).</summary>
        public static void ResetInputAxes()
        {
            held.Clear();
            down.Clear();
            up.Clear();
            axes.Clear();
        }

        /// <summary>Called by Engine at the end of every frame: the down and up flags last one frame.</summary>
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
        /// <summary>Loads the scene at the start of the next frame; the operation reports when done.</summary>
        public static AsyncOperation LoadSceneAsync(string sceneName)
        {
            return Engine.LoadScene(sceneName);
        }

        public static void LoadScene(string sceneName)
        {
            Engine.LoadScene(sceneName);
        }
    }
}

namespace UnityEngine.Advertisements
{
    /// <summary>Ads are always ready; Show prints "Ad: placementId" and counts the show.</summary>
    public static class Advertisement
    {
        /// <summary>Not Unity's API: how many ads were shown.</summary>
        public static int ShowCount { get; private set; }

        /// <summary>Not Unity's API: raised with the placement id of each ad shown.</summary>
        public static event Action<string> Shown;

        public static bool IsReady()
        {
            return true;
        }

        public static bool IsReady(string placementId)
        {
            return true;
        }

        public static void Show()
        {
            Show("video");
        }

        public static void Show(string placementId)
        {
            ShowCount++;
            Console.Out.WriteLine("Ad: " + placementId);
            Action<string> handler = Shown;
            if (handler != null)
            {
                handler(placementId);
            }
        }
    }
}
