using UnityEngine;

namespace EllaLor
{
    // The lobby's tutorial, on the LobbyManager object.
    public class TutorialManager : MonoBehaviour
    {
        public void Init()
        {
            throw new System.NotImplementedException("issue 7");
        }
    }
}
