// Stand-in for UnityEngine (Unity engine): written from the game's calls, not Unity's code.

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode
    {
        Single = 0,
        Additive = 1
    }

    public struct Scene
    {
        internal string m_Name;

        public string name { get { return m_Name; } }
        public int buildIndex { get { return Engine.SceneIndex(m_Name); } }
        public bool isLoaded { get { return m_Name != null && m_Name == Engine.s_ActiveScene; } }

        public bool IsValid() { return !string.IsNullOrEmpty(m_Name); }

        public GameObject[] GetRootGameObjects()
        {
            return isLoaded ? Engine.SceneRoots().ToArray() : new GameObject[0];
        }

        public static bool operator ==(Scene a, Scene b) { return a.m_Name == b.m_Name; }
        public static bool operator !=(Scene a, Scene b) { return a.m_Name != b.m_Name; }
        public override bool Equals(object other) { return other is Scene && ((Scene)other).m_Name == m_Name; }
        public override int GetHashCode() { return m_Name == null ? 0 : m_Name.GetHashCode(); }
    }

    // The scenes are the builders registered with Engine.RegisterScene; a load takes effect at the end of the frame.
    public class SceneManager
    {
        public static int sceneCount { get { return 1; } }

        public static Scene GetActiveScene()
        {
            return new Scene { m_Name = Engine.s_ActiveScene };
        }

        public static void LoadScene(string sceneName)
        {
            Engine.RequestSceneLoad(sceneName);
        }

        public static void LoadScene(int sceneBuildIndex)
        {
            Engine.RequestSceneLoad(Engine.SceneName(sceneBuildIndex));
        }
    }
}
