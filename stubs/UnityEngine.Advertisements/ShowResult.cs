// Stand-in for UnityEngine.Advertisements (Unity Ads result): written from the game's calls, not Unity's code.
namespace UnityEngine.Advertisements
{
    public enum ShowResult
    {
        Failed,
        Skipped,
        Finished
    }
}
