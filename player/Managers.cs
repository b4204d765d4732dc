using UnityEngine;

namespace EllaLor
{
    // The managers kept across scene loads, each on its own object (its Awake keeps it by DontDestroyOnLoad):
    // the first scene loaded makes them, later ones find them there.
    public static class Managers
    {
        public static void Build()
        {
            Ensure(GameManager.Instance);
            Ensure(PlayerManager.Instance);
            Ensure(RepositoryManager.Instance);
            Ensure(SyncManager.Instance);
            Ensure(LanguageManager.Instance);
            Ensure(SpriteManager.Instance);
            Ensure(SoundManager.Instance);
            Ensure(PrefabManager.Instance);
            Ensure(ArenaManager.Instance);
            Ensure(CampaignManager.Instance);
        }

        static void Ensure<T>(T instance) where T : MonoBehaviour
        {
            if (instance == null)
            {
                new GameObject(typeof(T).Name).AddComponent<T>();
            }
        }
    }
}
