using UnityEngine;

namespace EllaLor
{
    public class UnitInfoPanel : MonoBehaviour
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

        [Header("Sub Panels")]
        public UpgradeItemPanel panel_upgradeitem;
        public UseItemResultPanel panel_useitemresult;
        public UpgradeUnitPanel panel_upgradeunit;

        [Header("Salvage Result")]
        public GameObject panel_salvageresult;

        public void CloseUnitInfoPanel()
        {
            gameObject.SetActive(false);
            lm.lobbySceneState = LobbySceneState.root;
        }

        public void CloseSalvageResultPanel()
        {
            panel_salvageresult.SetActive(false);
            lm.lobbySceneState = LobbySceneState.unitinfo;
        }
    }
}
