using TMPro;
using UnityEngine;

namespace EllaLor
{
    // The battle: the world and HUD of SceneParts, PlayUIManager with its panels, and PlayManager with its ObjectPool.
    public static class PlayScene
    {
        public static void Build()
        {
            Managers.Build();
            Canvas canvas = SceneParts.MakeCanvas();
            UIManager uim = SceneParts.BuildWorld(canvas);

            PlayUIManager pum = SceneParts.Child<PlayUIManager>(canvas, "PlayUIManager");
            pum.tag = "PlayUIManager";
            pum.lc_stagename = StageName(pum);
            pum.text_stagename = pum.lc_stagename.GetComponent<TextMeshProUGUI>();
            pum.panel_stageresult = SceneParts.Child<PlayStageResultPanel>(pum, "panel_stageresult");
            pum.panel_spoil = SceneParts.Child<PlaySpoilPanel>(pum, "panel_spoil");
            pum.panel_pause = SceneParts.Child<PlayPausePanel>(pum, "panel_pause");
            pum.panel_stageinfo = SceneParts.Child<PlayStageInfoPanel>(pum, "panel_stageinfo");
            pum.panel_stageinfo.lc_stagename = StageName(pum.panel_stageinfo);
            pum.panel_stageinfo.text_stagename = pum.panel_stageinfo.lc_stagename.GetComponent<TextMeshProUGUI>();
            pum.panel_control = SceneParts.Child<PlayControlPanel>(pum, "panel_control");
            pum.dockPanel = uim.dockPanel;
            pum.flag = SceneParts.Child<PlayFlag>(pum, "flag");
            pum.goalStatus = SceneParts.Child<GoalStatus>(pum, "goalStatus");
            pum.tutorialHelper = SceneParts.Child<PlayTutorialHelper>(pum, "tutorialHelper");
            pum.stageTransition = SceneParts.Child<StageTransition>(pum, "stageTransition");

            PlayManager pm = SceneParts.Make<PlayManager>("PlayManager", "PlayManager");
            pm.gameObject.AddComponent<ObjectPool>();
            pm.sun = SceneParts.MakeSun();
        }

        // The stage name's text, dressed for the language by the LanguageComponent beside it.
        static LanguageComponent StageName(Component parent)
        {
            LanguageComponent lc = SceneParts.Child<TextMeshProUGUI>(parent, "text_stagename").gameObject.AddComponent<LanguageComponent>();
            lc.fontSizes = new float[0];
            return lc;
        }
    }
}
