// Stand-in for UnityEngine (Resources, TextAsset): written from the game's calls, not Unity's code.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace UnityEngine
{
    public class TextAsset : Object
    {
        private byte[] m_Bytes;

        internal TextAsset(string name, byte[] bytes)
        {
            this.name = name;
            m_Bytes = bytes;
        }

        public byte[] bytes { get { return m_Bytes ?? (m_Bytes = new byte[0]); } }

        public string text
        {
            get
            {
                byte[] b = bytes;
                int start = b.Length >= 3 && b[0] == 0xEF && b[1] == 0xBB && b[2] == 0xBF ? 3 : 0;
                return Encoding.UTF8.GetString(b, start, b.Length - start);
            }
        }

        public override string ToString() { return text; }
    }

    // Loads from the Resources folder beside the built game. The game's text data is there; art and sound
    // are not, so a Sprite, Texture, AudioClip or Material answers a blank asset named after the file.
    public static class Resources
    {
        private static readonly string[] textExtensions = { ".json", ".txt", ".bytes" };
        private static readonly Dictionary<string, Object> blankAssets = new Dictionary<string, Object>();

        private static string RootPath { get { return Path.Combine(AppContext.BaseDirectory, "Resources"); } }

        public static T Load<T>(string path) where T : Object
        {
            return Load(path, typeof(T)) as T;
        }

        public static Object Load(string path, Type systemTypeInstance)
        {
            if (systemTypeInstance.IsAssignableFrom(typeof(TextAsset)))
            {
                // Each call reads the file again and gives a new TextAsset; Unity hands back the
                // same loaded asset.
                TextAsset textAsset = LoadTextAsset(path);
                if (textAsset != null || systemTypeInstance == typeof(TextAsset)) return textAsset;
            }
            if (systemTypeInstance == typeof(RuntimeAnimatorController))
            {
                // an animator controller asset is its plain data (parameters and events) in a text file
                TextAsset textAsset = LoadTextAsset(path);
                if (textAsset == null) return null;
                RuntimeAnimatorController controller = new RuntimeAnimatorController();
                controller.name = textAsset.name;
                JsonUtility.FromJsonOverwrite(textAsset.text, controller);
                return controller;
            }
            if (systemTypeInstance == typeof(Sprite) || systemTypeInstance == typeof(Texture2D) || systemTypeInstance == typeof(Texture)
                || systemTypeInstance == typeof(AudioClip) || systemTypeInstance == typeof(Material))
            {
                string key = systemTypeInstance.Name + ":" + path;
                Object asset;
                if (!blankAssets.TryGetValue(key, out asset) || asset == null)
                {
                    asset = BlankAsset(systemTypeInstance);
                    asset.name = Path.GetFileName(path);
                    blankAssets[key] = asset;
                }
                return asset;
            }
            return null;
        }

        private static Object BlankAsset(Type type)
        {
            if (type == typeof(Sprite))
            {
                return Sprite.Create(new Texture2D(1, 1), new Rect(0f, 0f, 1f, 1f), new Vector2(0.5f, 0.5f));
            }
            if (type == typeof(Texture2D) || type == typeof(Texture)) return new Texture2D(1, 1);
            if (type == typeof(AudioClip)) return AudioClip.Create(string.Empty, 1, 1, 44100, false);
            return new Material();
        }

        private static TextAsset LoadTextAsset(string path)
        {
            foreach (string extension in textExtensions)
            {
                string file = Path.Combine(RootPath, path + extension);
                if (File.Exists(file))
                {
                    return new TextAsset(Path.GetFileName(path), File.ReadAllBytes(file));
                }
            }
            return null;
        }

        // Every live object of the type, inactive ones too, as an array of that element type
        // (the game casts the result with "as T[]").
        public static Object[] FindObjectsOfTypeAll(Type type)
        {
            return Object.FindObjectsOfType(type, true);
        }
    }
}
