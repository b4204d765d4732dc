/*
 * Hides the inbox panel and returns the lobby to root; it also holds the inbox's result sub-panel.
 */
using UnityEngine;

namespace EllaLor
{
    public class InboxPanel : LobbyPanel
    {
        [Header("Sub Panels")]
        public ChestResultPanel panel_inboxresult;

        public void CloseInboxPanel()
        {
            gameObject.SetActive(false);
            lm.lobbySceneState = LobbySceneState.root;
        }
    }
}
