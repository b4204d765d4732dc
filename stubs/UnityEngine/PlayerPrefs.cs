// Stand-in for UnityEngine (PlayerPrefs): written from the game's calls, not Unity's code.
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;

namespace UnityEngine
{
    // Kept in "playerprefs.json" under Application.persistentDataPath: read on first use (and again when that
    // path changes), written on every change.
    public static class PlayerPrefs
    {
        private class Store
        {
            public Dictionary<string, int> ints = new Dictionary<string, int>();
            public Dictionary<string, float> floats = new Dictionary<string, float>();
            public Dictionary<string, string> strings = new Dictionary<string, string>();
        }

        private static Store store;
        private static string loadedPath;

        private static string FilePath { get { return Path.Combine(Application.persistentDataPath, "playerprefs.json"); } }

        private static Store Current
        {
            get
            {
                if (store == null || loadedPath != FilePath)
                {
                    Reload();
                }
                return store;
            }
        }

        // Stand-in only: forgets the values in memory and reads the file again.
        public static void Reload()
        {
            loadedPath = FilePath;
            store = null;
            if (File.Exists(loadedPath))
            {
                store = JsonConvert.DeserializeObject<Store>(File.ReadAllText(loadedPath));
            }
            if (store == null)
            {
                store = new Store();
            }
        }

        public static void Save()
        {
            Directory.CreateDirectory(Application.persistentDataPath);
            File.WriteAllText(FilePath, JsonConvert.SerializeObject(Current, Formatting.Indented));
        }

        private static void Remove(string key)
        {
            Current.ints.Remove(key);
            Current.floats.Remove(key);
            Current.strings.Remove(key);
        }

        public static void SetInt(string key, int value)
        {
            Remove(key);
            Current.ints[key] = value;
            // Unity keeps a change in memory until Save is called or the application quits
            // normally. Here each SetInt rewrites the whole file straight away.
            Save();
        }

        public static int GetInt(string key, int defaultValue)
        {
            int value;
            return Current.ints.TryGetValue(key, out value) ? value : defaultValue;
        }

        public static float GetFloat(string key, float defaultValue)
        {
            float value;
            return Current.floats.TryGetValue(key, out value) ? value : defaultValue;
        }

        public static string GetString(string key, string defaultValue)
        {
            string value;
            return Current.strings.TryGetValue(key, out value) ? value : defaultValue;
        }
    }
}
