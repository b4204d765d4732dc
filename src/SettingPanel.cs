/*
 * Settings panel with four sub panels. Showing a sub panel sets the lobby state to that sub
 * panel's state, and hiding it sets the state back to setting. Closing the whole panel sets the
 * state to root.
 */
using UnityEngine;

namespace EllaLor
{
    public class SettingPanel : LobbyPanel
    {
        [Header("Sub Panels")]
        public GameObject panel_contact;
        public GameObject panel_credit;
        public GameObject panel_language;
        public GameObject panel_camera;

        public void CloseSettingPanel()
        {
            gameObject.SetActive(false);
            // Sub panels are not hidden here; any left open show again when the panel reopens.
            lm.lobbySceneState = LobbySceneState.root;
        }

        public void SetContactPanelActive(bool isActive)
        {
            SetSubPanelActive(panel_contact, isActive, LobbySceneState.setting_contact);
        }

        public void SetCreditPanelActive(bool isActive)
        {
            SetSubPanelActive(panel_credit, isActive, LobbySceneState.setting_credit);
        }

        public void SetLanguagePanelActive(bool isActive)
        {
            SetSubPanelActive(panel_language, isActive, LobbySceneState.setting_language);
        }

        public void SetCameraPanelActive(bool isActive)
        {
            SetSubPanelActive(panel_camera, isActive, LobbySceneState.setting_camera);
        }

        /// <summary>
        /// Showing one sub panel does not hide another. Hiding any sub panel sets the state to
        /// setting, even if another is still open.
        /// </summary>
        private void SetSubPanelActive(GameObject panel, bool isActive, LobbySceneState state)
        {
            panel.SetActive(isActive);
            lm.lobbySceneState = isActive ? state : LobbySceneState.setting;
        }
    }
}
