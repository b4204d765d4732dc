// Stand-in for UnityEngine (Unity engine): written from the game's calls, not Unity's code.

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        internal string m_Name;

        public string name { get { return m_Name; } }

        public override bool Equals(object other) { return other is Scene && ((Scene)other).m_Name == m_Name; }
        public override int GetHashCode() { return m_Name == null ? 0 : m_Name.GetHashCode(); }
    }

    // The scenes are the builders registered with Engine.RegisterScene; a load takes effect at the end of the frame.
    public class SceneManager
    {
        public static Scene GetActiveScene()
        {
            return new Scene { m_Name = Engine.s_ActiveScene };
        }

        public static void LoadScene(string sceneName)
        {
            Engine.RequestSceneLoad(sceneName);
        }
    }
}
