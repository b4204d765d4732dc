/*
 * Fills the end-of-stage panel and decides which navigation buttons it offers.
 * OpenStageResultPanel sets the translated result title and rebuilds both lists from the
 * dictionaries it receives. It toggles next, retry and prev by the result and the play type, then
 * shows the panel with playSceneState set to stageresult. Closing it sets the state back to root.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace EllaLor
{
    // The end of a stage: how it ended, the exp each unit earned and the spoils, and where to go on
    public class PlayStageResultPanel : MonoBehaviour
    {
        private PlayManager _pm;
        public PlayManager pm
        {
            get
            {
                if (_pm == null)
                {
                    _pm = GameObject.FindGameObjectWithTag("PlayManager").GetComponent<PlayManager>();
                }
                return _pm;
            }
        }

        public StageResultType stageResultType;

        public TextMeshProUGUI text_result;
        public Transform container_exp;
        public Transform container_spoil;
        public TextMeshProUGUI listItemPrefab;

        [Header("Buttons")]
        public Button button_next;
        public Button button_retry;
        public Button button_prev;
        public Button button_lobby;

        // Opens the result of the stage with the exp earned per unit (unitId -> exp) and the spoils (itemId -> quantity)
        public void OpenStageResultPanel(StageResultType stageResultType, Dictionary<string, int> expDictionary, Dictionary<string, int> spoilDictionary, bool withAnimation)
        {
            this.stageResultType = stageResultType;
            // The key is built from the enum name; StageResultType.clear gives ui_result_clear.
            text_result.text = LanguageManager.Instance.GetTranslate("ui_result_" + stageResultType.ToString());

            // Both lists are cleared first, so reopening the panel does not stack items.
            Clear(container_exp);
            foreach (KeyValuePair<string, int> exp in expDictionary)
            {
                // A unit earning 120 shows as its name followed by " +120 Exp".
                AddListItem(container_exp, "text_exp", RepositoryManager.Instance.GetPlayerUnitDataFromUnitId(exp.Key).name + " +" + exp.Value + " Exp");
            }

            Clear(container_spoil);
            foreach (KeyValuePair<string, int> spoil in spoilDictionary)
            {
                // Three of an item show as its name followed by " x3".
                AddListItem(container_spoil, "text_spoil", RepositoryManager.Instance.GetItemData(spoil.Key).name + " x" + spoil.Value);
            }

            // Next after a clear (the lobby after the last stage); a lost campaign stage may be retried or retreated from
            bool isCampaign = GameManager.Instance.playType == PlayType.campaign;
            // Next appears only on a clear. The lobby button is never toggled here and keeps its
            // own state.
            button_next.gameObject.SetActive(stageResultType == StageResultType.clear);
            // Retry and prev appear together, only in campaign play and only when the stage is not
            // cleared.
            button_retry.gameObject.SetActive(isCampaign && stageResultType != StageResultType.clear);
            button_prev.gameObject.SetActive(isCampaign && stageResultType != StageResultType.clear);

            gameObject.SetActive(true);
            pm.playSceneState = PlaySceneState.stageresult;
            // withAnimation only decides whether the clear or failure sound plays.
            if (withAnimation)
            {
                SoundManager.Instance.Play(stageResultType == StageResultType.clear ? "stageclear" : "stagefailure");
            }
        }

        public void CloseStageResultPanel()
        {
            gameObject.SetActive(false);
            pm.playSceneState = PlaySceneState.root;
        }

        private void Clear(Transform container)
        {
            foreach (Transform child in container)
            {
                // Destruction is deferred to the end of the frame, so the old items stay until
                // then.
                Destroy(child.gameObject);
            }
        }

        private void AddListItem(Transform container, string name, string text)
        {
            // Instantiating the text component clones its whole GameObject under the container.
            TextMeshProUGUI listItem = Instantiate(listItemPrefab, container);
            listItem.name = name;
            listItem.text = text;
        }
    }
}
