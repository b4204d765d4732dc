/*
 * Holds the play screen's widgets and panels and sets them from game state. Init hides the
 * overlays and resets the tutorial highlights. LoadStage shows a new stage's name, info and goals.
 * The Set methods and UpdateBuffButton turn on the indicator objects for toggles and for buffs
 * that are running. The unit count reads UnitManager, and buff times come from PlayerManager.
 */
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace EllaLor
{
    public class PlayUIManager : MonoBehaviour
    {
        private UnitManager _um;
        public UnitManager um
        {
            get
            {
                if (_um == null)
                {
                    // Needs an object tagged UnitManager; it is cached until that object is null
                    // or destroyed.
                    _um = GameObject.FindGameObjectWithTag("UnitManager").GetComponent<UnitManager>();
                }
                return _um;
            }
        }

        [Header("Stage")]
        public TextMeshProUGUI text_stagename;
        public LanguageComponent lc_stagename;
        public TextMeshProUGUI text_time;
        public TextMeshProUGUI text_time2;
        public Button button_stageclear;

        [Header("Unit Count")]
        public TextMeshProUGUI text_unitcount;

        [Header("Setting Buttons")]
        public GameObject on_autospawn;
        public GameObject on_followcamera;
        public GameObject on_useflag;
        public GameObject on_autospell;

        [Header("Buff Buttons")]
        public GameObject on_buff_spboost;
        public GameObject on_buff_speedboost;
        public GameObject on_buff_autospell;

        [Header("Panels")]
        public PlayStageResultPanel panel_stageresult;
        public PlaySpoilPanel panel_spoil;
        public PlayPausePanel panel_pause;
        public PlayStageInfoPanel panel_stageinfo;
        public PlayControlPanel panel_control;

        [Header("Unit Dock")]
        public PlayDockPanel dockPanel;

        [Header("Flag")]
        public PlayFlag flag;

        [Header("Goal Status")]
        public GoalStatus goalStatus;

        [Header("Tutorial")]
        public PlayTutorialHelper tutorialHelper;

        [Header("Stage Transition")]
        public StageTransition stageTransition;

        public void Init()
        {
            // Init hides the result, pause and stage info panels, the stage transition, the manual
            // clear button and the tutorial highlights. The dock, spoil and control panels are
            // left as they are.
            panel_stageresult.gameObject.SetActive(false);
            panel_pause.gameObject.SetActive(false);
            panel_stageinfo.gameObject.SetActive(false);
            stageTransition.gameObject.SetActive(false);
            button_stageclear.gameObject.SetActive(false);
            tutorialHelper.Reset();
        }

        public void SetAutoSpawnButtonState(bool value)
        {
            // Each on_ object is the lit state of a setting button: true shows it, false hides it.
            on_autospawn.SetActive(value);
        }

        public void SetFollowCameraButtonState(bool value)
        {
            on_followcamera.SetActive(value);
        }

        public void SetUseFlagButtonState(bool value)
        {
            on_useflag.SetActive(value);
        }

        public void SetAutoSpellButtonState(bool value)
        {
            on_autospell.SetActive(value);
        }

        // Player units on the field
        public void UpdateUnitCountUI()
        {
            // Counts the entries in um.playerUnitComponents.
            text_unitcount.text = um.playerUnitComponents.Count.ToString();
        }

        // A newly loaded stage: its name, the stage info, its goals, no result and no manual clear button yet
        public void LoadStage(StageModel stageData, RoomModel roomData)
        {
            // Closing the result panel also sets PlayManager's state to root.
            panel_stageresult.CloseStageResultPanel();
            text_stagename.text = LanguageManager.Instance.GetTranslate(stageData.stageName);
            lc_stagename.UpdateFontSize();
            lc_stagename.UpdateFontType();
            button_stageclear.gameObject.SetActive(false);
            // The stage info panel gets the same stage, so its name matches the header.
            panel_stageinfo.SetStageInfo(stageData);
            goalStatus.UpdateGoalStatus(roomData);
        }

        // Shows which buffs are running
        public void UpdateBuffButton()
        {
            on_buff_spboost.SetActive(IsBuffOn(DDBObjectType.buff_spboost));
            on_buff_speedboost.SetActive(IsBuffOn(DDBObjectType.buff_speedboost));
            on_buff_autospell.SetActive(IsBuffOn(DDBObjectType.buff_autospell));
        }

        private bool IsBuffOn(DDBObjectType buff)
        {
            // The expiry minus now, in whole seconds; the int cast truncates, so 0.7 seconds left
            // counts as 0 and the buff as off. An unknown buff id gets DateTime.MinValue from
            // GetBuffExpireTime.
            return (int)PlayerManager.Instance.GetBuffExpireTime(buff.ToString()).Subtract(DateTime.Now).TotalSeconds > 0;
        }
    }
}
