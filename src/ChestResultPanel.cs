using UnityEngine;

namespace EllaLor
{
    // Shows the rewards of a chest (panel_chest) and the gifts of the inbox (panel_inbox).
    public class ChestResultPanel : MonoBehaviour
    {
        private LobbyManager _lm;
        public LobbyManager lm
        {
            get
            {
                if (_lm == null)
                {
                    _lm = GameObject.FindGameObjectWithTag("LobbyManager").GetComponent<LobbyManager>();
                }
                return _lm;
            }
        }

        public void CloseChestResultPanel()
        {
            gameObject.SetActive(false);
            if (lm.lobbySceneState == LobbySceneState.inbox_giftresult)
            {
                lm.lobbySceneState = LobbySceneState.inbox;
            }
            else
            {
                lm.lobbySceneState = LobbySceneState.chest;
            }
        }
    }
}
