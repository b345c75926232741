// Stand-in for the engine's (Unity's) assets and storage: Resources reads src/Resources as copied
// to the output (text as TextAsset, any other asset a blank placeholder); PlayerPrefs persists to
// a file under Application.persistentDataPath; WWW fetches file:// asset bundles only.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    public class TextAsset : Object
    {
        public string text;
    }

    public static class Resources
    {
        public static string Folder = Path.Combine(AppContext.BaseDirectory, "Resources");

        public static Object Load(string path)
        {
            return Load(path, typeof(Object));
        }

        //---------------------------------------------------------
        // Null when no file of that name is there, as the engine does.
        //---------------------------------------------------------
        public static Object Load(string path, Type type)
        {
            string dir = Path.Combine(Folder, Path.GetDirectoryName(path));
            string[] files = Directory.Exists(dir) ? Directory.GetFiles(dir, Path.GetFileName(path) + ".*") : new string[0];
            if (files.Length == 0)
            {
                return null;
            }
            if (files[0].EndsWith(".txt"))
            {
                return new TextAsset { name = Path.GetFileName(path), text = File.ReadAllText(files[0]) };
            }
            return Placeholder(Path.GetFileName(path), type);
        }

        //---------------------------------------------------------
        // A blank asset of the asked type: the art is not here.
        //---------------------------------------------------------
        public static Object Placeholder(string name, Type type)
        {
            GameObject go = new GameObject(name);
            go.isAsset = true;
            FrameLoop.Objects.Remove(go);
            if (typeof(Component).IsAssignableFrom(type) && type != typeof(Component))
            {
                return go.AddComponent(type);
            }
            return go;
        }

        /// <summary>
        /// Does nothing in this stub, unlike Unity, which frees assets that nothing references any
        /// more.
        /// </summary>
        public static void UnloadUnusedAssets() { }
    }

    public static class PlayerPrefs
    {
        static Dictionary<string, string> prefs;

        static string FilePath { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.json"); } }

        static Dictionary<string, string> Prefs
        {
            get
            {
                if (prefs == null)
                {
                    prefs = File.Exists(FilePath) ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(FilePath)) : new Dictionary<string, string>();
                }
                return prefs;
            }
        }

        public static bool HasKey(string key) { return Prefs.ContainsKey(key); }
        public static void DeleteKey(string key) { Prefs.Remove(key); }
        public static void SetString(string key, string value) { Prefs[key] = value; }
        public static string GetString(string key, string defaultValue = "") { return HasKey(key) ? Prefs[key] : defaultValue; }
        public static void SetInt(string key, int value) { SetString(key, value.ToString(CultureInfo.InvariantCulture)); }
        public static int GetInt(string key, int defaultValue = 0) { return HasKey(key) ? int.Parse(Prefs[key], CultureInfo.InvariantCulture) : defaultValue; }
        public static void SetFloat(string key, float value) { SetString(key, value.ToString("R", CultureInfo.InvariantCulture)); }
        public static float GetFloat(string key, float defaultValue = 0) { return HasKey(key) ? float.Parse(Prefs[key], CultureInfo.InvariantCulture) : defaultValue; }

        public static void Save()
        {
            Directory.CreateDirectory(Application.persistentDataPath);
            File.WriteAllText(FilePath, JsonSerializer.Serialize(Prefs));
        }

        internal static void Reset() { prefs = null; }
    }

    public class AssetBundle : Object
    {
        public Object mainAsset;

        /// <summary>
        /// Only drops mainAsset in this stub. Unity also frees the bundle's data and, given true,
        /// the objects loaded from it.
        /// </summary>
        public void Unload(bool unloadAllLoadedObjects) { mainAsset = null; }
    }

    public class WWW
    {
        public string url;
        public bool isDone;
        public string error;
        public AssetBundle assetBundle;

        //---------------------------------------------------------
        // A file:// bundle that exists finishes with a blank background (a sprite collection);
        // anything else finishes with an error.
        //---------------------------------------------------------
        public WWW(string url)
        {
            this.url = url;
            // Done on construction in this stub, unlike Unity's WWW, which finishes over later
            // frames.
            isDone = true;
            if (url.StartsWith("file://") && File.Exists(new Uri(url).LocalPath))
            {
                GameObject prefab = (GameObject)Resources.Placeholder(Path.GetFileNameWithoutExtension(url), typeof(GameObject));
                prefab.AddComponent<tk2dSpriteCollectionData>();
                assetBundle = new AssetBundle { mainAsset = prefab };
            }
            else
            {
                error = "Couldn't resolve host: " + url;
            }
        }
    }
}
