using UnityEngine;

namespace EllaLor
{
    // The lobby's tutorial, on the LobbyManager object.
    public class TutorialManager : MonoBehaviour
    {
        // The lobby has no tutorial steps: it opens without one.
        public void Init()
        {
        }
    }
}
