// Stand-in for UnityEngine (Canvas): written from the game's calls, not Unity's code.
namespace UnityEngine
{
    [RequireComponent(typeof(RectTransform))]
    public class Canvas : Behaviour { }
}
