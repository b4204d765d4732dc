/*
 * Hands out sprites by key, making a 1×1 placeholder sprite the first time a key is asked for and
 * returning that same cached sprite on every later request; one instance is kept across scene
 * loads as Instance.
 */
using System.Collections.Generic;
using UnityEngine;

namespace EllaLor
{
    public class SpriteManager : MonoBehaviour
    {
        public static SpriteManager Instance;

        // The game's art is missing: each key gets a blank sprite named after it.
        private Dictionary<string, Sprite> spriteDictionary = new Dictionary<string, Sprite>();

        private void Awake()
        {
            // The last component to wake becomes Instance.
            Instance = this;
            DontDestroyOnLoad(gameObject);
        }

        public Sprite GetSprite(string key)
        {
            Sprite sprite;
            if (!spriteDictionary.TryGetValue(key, out sprite))
            {
                Texture2D texture = new Texture2D(1, 1);
                sprite = Sprite.Create(texture, new Rect(0f, 0f, 1f, 1f), new Vector2(0.5f, 0.5f));
                sprite.name = key;
                spriteDictionary.Add(key, sprite);
            }
            return sprite;
        }
    }
}
