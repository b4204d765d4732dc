/*
 * Plays sounds by key through one AudioSource that survives scene loads. Play creates a clip the
 * first time a key is used and reuses it afterwards. PlayOneShot lets sounds overlap instead of
 * cutting each other off.
 */
using System.Collections.Generic;
using UnityEngine;

namespace EllaLor
{
    public class SoundManager : MonoBehaviour
    {
        public static SoundManager Instance;

        public AudioSource audioSource;

        // The game's sounds are missing: each key gets a blank clip named after it.
        private Dictionary<string, AudioClip> clipDictionary = new Dictionary<string, AudioClip>();

        private void Awake()
        {
            Instance = this;
            DontDestroyOnLoad(gameObject);

            // Replaces any AudioSource assigned in the inspector with a new one on this object.
            audioSource = gameObject.AddComponent<AudioSource>();
        }

        public void Play(string key)
        {
            AudioClip clip;
            if (!clipDictionary.TryGetValue(key, out clip))
            {
                // One sample, one channel, 44100 Hz, not streamed; the clip carries the key as its
                // name.
                clip = AudioClip.Create(key, 1, 1, 44100, false);
                clipDictionary.Add(key, clip);
            }
            audioSource.PlayOneShot(clip);
        }
    }
}
