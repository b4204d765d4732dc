// Stand-in for UnityEngine (Gizmos): written from the game's calls, not Unity's code.
namespace UnityEngine
{
    // Editor drawing: nothing is drawn.
    public static class Gizmos
    {
        public static Color color = Color.white;

        public static void DrawCube(Vector3 center, Vector3 size) { }
        public static void DrawLine(Vector3 from, Vector3 to) { }
    }
}
