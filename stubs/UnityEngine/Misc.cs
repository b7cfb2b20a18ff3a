// Stands in for the Unity engine: animator, sound, resources, saved preferences, particles, camera and gizmos.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public struct AnimatorStateInfo
    {
        internal string stateName;
        public float normalizedTime { get; internal set; }
        /// <summary>Takes "Name" or "Base Layer.Name".</summary>
        public bool IsName(string name) { return name == stateName || name == "Base Layer." + stateName; }
    }

    /// <summary>
    /// Bools are kept; a trigger moves to the state the controller table names for it, whose clip
    /// runs 1 s and then returns to the default state. It runs only while its object is active,
    /// and starts again from the default state when it comes back.
    /// </summary>
    public class Animator : Behaviour
    {
        public const string DefaultState = "Idle";
        /// <summary>Trigger to state: the controller asset's stand-in, set by the scene.</summary>
        public Dictionary<string, string> controller = new Dictionary<string, string>();
        public float speed { get; set; } = 1f;

        Dictionary<string, bool> boolList = new Dictionary<string, bool>();
        List<string> triggerList = new List<string>();
        string stateName = DefaultState;
        float stateTime = 0f;
        int stepFrame = -2;

        public void SetBool(string name, bool value) { boolList[name] = value; }
        public bool GetBool(string name) { return boolList.TryGetValue(name, out bool v) && v; }
        public void SetTrigger(string name) { triggerList.Add(name); }
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            return new AnimatorStateInfo { stateName = stateName, normalizedTime = stateTime };
        }

        internal override void CopiedFrom()
        {
            boolList = new Dictionary<string, bool>(boolList);
            triggerList = new List<string>();
        }

        internal void Step()
        {
            if (stepFrame != Engine.frameCount - 1) {
                stateName = DefaultState;
                stateTime = 0f;
            }
            stepFrame = Engine.frameCount;
            string trigger = triggerList.FirstOrDefault(t => controller.ContainsKey(t));
            triggerList.Clear();
            if (trigger != null) {
                stateName = controller[trigger];
                stateTime = 0f;
                return;
            }
            stateTime += Time.deltaTime * speed;
            if (stateTime > 1f && stateName != DefaultState) {
                stateName = DefaultState;
                stateTime = 0f;
            }
        }
    }

    public class AudioClip : Object { }

    public class TextAsset : Object
    {
        public string text { get; internal set; }
    }

    /// <summary>The speaker's stand-in: each sound is a printed line.</summary>
    public class AudioSource : Behaviour
    {
        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1f;

        public void Play() { Console.WriteLine("bgm " + NameOf(clip) + " " + volume.ToString(CultureInfo.InvariantCulture)); }
        public void Stop() { }
        public void PlayOneShot(AudioClip oneClip, float volumeScale) { Console.WriteLine("se " + NameOf(oneClip) + " " + volumeScale.ToString(CultureInfo.InvariantCulture)); }
        static string NameOf(AudioClip c) { return c == null ? "(none)" : c.name; }
    }

    /// <summary>Reads the Resources folder copied beside the program: text files and .wav clips.</summary>
    public static class Resources
    {
        public static Object Load(string path)
        {
            string full = Path.Combine(AppContext.BaseDirectory, "Resources", path);
            string dir = Path.GetDirectoryName(full);
            if (!Directory.Exists(dir)) return null;
            string file = Directory.GetFiles(dir, Path.GetFileName(full) + ".*").FirstOrDefault();
            if (file == null) return null;
            string name = Path.GetFileNameWithoutExtension(file);
            if (file.EndsWith(".wav")) return new AudioClip { name = name };
            return new TextAsset { name = name, text = File.ReadAllText(file) };
        }
    }

    /// <summary>Kept in a file outside the repo, written on every change, so a later run finds it.</summary>
    public static class PlayerPrefs
    {
        static string prefsFolder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "game-prefs");
        static Dictionary<string, string> valueList = null;

        /// <summary>Where the file lives; settable for tests.</summary>
        public static string folder { get { return prefsFolder; } set { prefsFolder = value; valueList = null; } }
        static string FilePath { get { return Path.Combine(prefsFolder, "prefs.txt"); } }

        static Dictionary<string, string> Values
        {
            get
            {
                if (valueList != null) return valueList;
                valueList = new Dictionary<string, string>();
                if (File.Exists(FilePath)) {
                    foreach (string line in File.ReadAllLines(FilePath)) {
                        string[] cell = line.Split('\t');
                        if (cell.Length == 2) valueList[Uri.UnescapeDataString(cell[0])] = Uri.UnescapeDataString(cell[1]);
                    }
                }
                return valueList;
            }
        }

        static void Set(string key, string value)
        {
            Values[key] = value;
            Save();
        }
        static string Get(string key) { return Values.TryGetValue(key, out string v) ? v : null; }

        public static void SetString(string key, string value) { Set(key, value); }
        public static void SetInt(string key, int value) { Set(key, value.ToString(CultureInfo.InvariantCulture)); }
        public static void SetFloat(string key, float value) { Set(key, value.ToString("R", CultureInfo.InvariantCulture)); }
        public static string GetString(string key, string defaultValue = "") { return Get(key) ?? defaultValue; }
        public static int GetInt(string key, int defaultValue = 0) { string v = Get(key); return v == null ? defaultValue : int.Parse(v, CultureInfo.InvariantCulture); }
        public static float GetFloat(string key, float defaultValue = 0f) { string v = Get(key); return v == null ? defaultValue : float.Parse(v, CultureInfo.InvariantCulture); }

        public static void DeleteAll()
        {
            Values.Clear();
            Save();
        }

        public static void Save()
        {
            Directory.CreateDirectory(prefsFolder);
            File.WriteAllLines(FilePath, Values.Select(p => Uri.EscapeDataString(p.Key) + "\t" + Uri.EscapeDataString(p.Value)));
        }
    }

    /// <summary>Draws nothing.</summary>
    public class ParticleSystem : Component
    {
        public void Play() { }
        public void Stop() { }
    }

    public class Camera : Behaviour { }

    public class Texture2D : Object
    {
        public int width { get; private set; }
        public Texture2D(int width, int height) { this.width = width; }
    }

    /// <summary>Blank art: a sprite is only its texture's size.</summary>
    public class Sprite : Object
    {
        public Texture2D texture { get; set; }
    }

    /// <summary>Draws nothing.</summary>
    public static class Gizmos
    {
        public static Color color { get; set; }
        public static void DrawLine(Vector3 from, Vector3 to) { }
        public static void DrawWireCube(Vector3 center, Vector3 size) { }
    }
}
