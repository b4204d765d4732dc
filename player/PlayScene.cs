/*
 * Builds the battle scene. It makes the shared managers, then the canvas with the world and HUD
 * from SceneParts.BuildWorld, then PlayManager on its own tagged root with an ObjectPool, a
 * directional sun and a Background mesh renderer. PlayUIManager is a tagged child of the canvas,
 * and each of its panels is a child named after its field. It shares the HUD's dock panel instead
 * of making one. Wire creates each button and hooks its click straight to a PlayManager method or
 * a panel action, so the pm and pum locals live on inside those listeners.
 */
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace EllaLor
{
    // The battle: the world and HUD of SceneParts, PlayManager with its ObjectPool, the sun and the background, and
    // PlayUIManager with its panels and the buttons the scene wires to them.
    public static class PlayScene
    {
        public static void Build()
        {
            Managers.Build();
            Canvas canvas = SceneParts.MakeCanvas();
            // The UIManager that BuildWorld returns is kept so its dock panel can be handed to
            // PlayUIManager further down.
            UIManager uim = SceneParts.BuildWorld(canvas);

            PlayManager pm = SceneParts.Make<PlayManager>("PlayManager", "PlayManager");
            pm.gameObject.AddComponent<ObjectPool>();
            pm.sun = SceneParts.MakeSun();
            // The background is a bare root object holding only a MeshRenderer, with no tag.
            pm.backgroundRenderer = SceneParts.Make<MeshRenderer>("Background");

            PlayUIManager pum = SceneParts.Child<PlayUIManager>(canvas, "PlayUIManager");
            pum.tag = "PlayUIManager";
            // The LanguageComponent and the TextMeshProUGUI share one object, so the text is
            // fetched back from the component's object.
            pum.lc_stagename = StageName(pum);
            pum.text_stagename = pum.lc_stagename.GetComponent<TextMeshProUGUI>();
            // The stage-clear button calls StageClearSuccess on the captured PlayManager directly.
            pum.button_stageclear = Wire(pum, "button_stageclear", delegate { pm.StageClearSuccess(); });
            pum.panel_stageresult = SceneParts.Child<PlayStageResultPanel>(pum, "panel_stageresult");
            pum.panel_spoil = SceneParts.Child<PlaySpoilPanel>(pum, "panel_spoil");
            pum.panel_pause = SceneParts.Child<PlayPausePanel>(pum, "panel_pause");
            pum.panel_stageinfo = SceneParts.Child<PlayStageInfoPanel>(pum, "panel_stageinfo");
            // The stage-info panel gets its own stage-name text object, separate from the one on
            // PlayUIManager.
            pum.panel_stageinfo.lc_stagename = StageName(pum.panel_stageinfo);
            pum.panel_stageinfo.text_stagename = pum.panel_stageinfo.lc_stagename.GetComponent<TextMeshProUGUI>();
            pum.panel_control = SceneParts.Child<PlayControlPanel>(pum, "panel_control");
            // This is the same PlayDockPanel object the HUD made, not a second one.
            pum.dockPanel = uim.dockPanel;
            pum.flag = SceneParts.Child<PlayFlag>(pum, "flag");
            pum.goalStatus = SceneParts.Child<GoalStatus>(pum, "goalStatus");
            pum.tutorialHelper = SceneParts.Child<PlayTutorialHelper>(pum, "tutorialHelper");
            pum.stageTransition = SceneParts.Child<StageTransition>(pum, "stageTransition");

            PlayStageResultPanel result = pum.panel_stageresult;
            result.listItemPrefab = SceneParts.Prefab<TextMeshProUGUI>("text_listitem");
            // The four result buttons are children of the result panel, and each takes a
            // PlayManager method group as its listener.
            result.button_next = Wire(result, "button_next", pm.LoadNextStage);
            result.button_retry = Wire(result, "button_retry", pm.LoadCurrentStage);
            result.button_prev = Wire(result, "button_prev", pm.LoadPrevStage);
            result.button_lobby = Wire(result, "button_lobby", pm.LoadLobbyScene);

            // Pause stops the time; resuming keeps the speed boost's pace, as the back button does
            Wire(pum, "button_pause", delegate
            {
                pum.panel_pause.OpenPausePanel();
                // The panel is opened before the game is paused.
                GameManager.Instance.PauseGame();
            });
            Wire(pum.panel_pause, "button_resume", delegate
            {
                pum.panel_pause.ClosePausePanel();
                // isSpeedBoostOn is read when the button is clicked, not when the scene is built,
                // so a boost toggled during play is honoured: on gives 1.5, off gives 1.
                GameManager.Instance.ResumeGame(pm.isSpeedBoostOn ? 1.5f : 1f);
            });
            // The pause panel's lobby button calls the same LoadLobbyScene as the result panel's
            // lobby button.
            Wire(pum.panel_pause, "button_lobby", pm.LoadLobbyScene);
            // The stage-info panel opens from a button on PlayUIManager and closes from its own
            // button_close.
            Wire(pum, "button_stageinfo", pum.panel_stageinfo.OpenStageInfo);
            Wire(pum.panel_stageinfo, "button_close", pum.panel_stageinfo.CloseStageInfo);
        }

        // The stage name's text, dressed for the language by the LanguageComponent beside it.
        static LanguageComponent StageName(Component parent)
        {
            LanguageComponent lc = SceneParts.Child<TextMeshProUGUI>(parent, "text_stagename").gameObject.AddComponent<LanguageComponent>();
            // The font-size array is set but empty.
            lc.fontSizes = new float[0];
            return lc;
        }

        // A button the scene wires to action.
        static Button Wire(Component parent, string name, UnityAction action)
        {
            // MakeButton also adds the ButtonSoundComponent, so every wired button plays the click
            // sound.
            Button button = SceneParts.MakeButton(parent, name);
            // AddListener registers a runtime listener on onClick. The button is also returned so
            // callers can store it, and callers that drop the return value keep the wiring.
            button.onClick.AddListener(action);
            return button;
        }
    }
}
