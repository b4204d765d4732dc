/*
 * Shows the translated name of the current stage and marks the play scene state while it is open.
 * SetStageInfo stores the stage and refreshes the text. Opening the panel sets PlayManager's state
 * to stageinfo, and closing it sets the state to root.
 */
using TMPro;
using UnityEngine;

namespace EllaLor
{
    public class PlayStageInfoPanel : MonoBehaviour
    {
        private PlayManager _pm;
        public PlayManager pm
        {
            get
            {
                if (_pm == null)
                {
                    // Needs an object tagged PlayManager; it is looked up again whenever the
                    // cached reference is null or destroyed.
                    _pm = GameObject.FindGameObjectWithTag("PlayManager").GetComponent<PlayManager>();
                }
                return _pm;
            }
        }

        public StageModel stageData;

        [Header("Stage Info")]
        public TextMeshProUGUI text_stagename;
        public LanguageComponent lc_stagename;

        public void SetStageInfo(StageModel stageData)
        {
            this.stageData = stageData;
            text_stagename.text = LanguageManager.Instance.GetTranslate(stageData.stageName);
            // The font size and type are refreshed after the text changes, so the new language's
            // text is laid out.
            lc_stagename.UpdateFontSize();
            lc_stagename.UpdateFontType();
        }

        public void OpenStageInfo()
        {
            gameObject.SetActive(true);
            pm.playSceneState = PlaySceneState.stageinfo;
        }

        public void CloseStageInfo()
        {
            gameObject.SetActive(false);
            // Closing always returns to root, whatever state was in effect before the panel
            // opened.
            pm.playSceneState = PlaySceneState.root;
        }
    }
}
