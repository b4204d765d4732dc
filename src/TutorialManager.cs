using UnityEngine;

namespace EllaLor
{
    // The lobby's tutorial, on the LobbyManager object.
    public class TutorialManager : MonoBehaviour
    {
        // No lobby tutorial step exists in the game's code: the lobby opens without one.
        public void Init()
        {
        }
    }
}
