// Stand-in for UnityEngine (Camera): written from the game's calls, not Unity's code.
namespace UnityEngine
{
    // Nothing is rendered.
    public class Camera : Behaviour
    {
        public bool orthographic;
        public float orthographicSize = 5f;
    }
}
