using System;
using UnityEngine;
using UnityEngine.UI;

namespace EllaLor
{
    // What the scene builders share: objects with a component, the canvas, prefabs, and the world and HUD that
    // the Lobby and Play scenes both hold.
    public static class SceneParts
    {
        // The brains the units' data lead to (UnitManager, RoomComponent): weapon and tool kinds.
        public static readonly string[] brainIds = { "swordman", "spearman", "cleric", "archer", "wizard", "miner", "lumberjack" };

        // A root object with a T, tagged when a tag is given.
        public static T Make<T>(string name, string tag = null) where T : Component
        {
            GameObject go = new GameObject(name);
            if (tag != null)
            {
                go.tag = tag;
            }
            return go.AddComponent<T>();
        }

        // A child object of parent (a UI one under a UI parent).
        public static GameObject Child(Component parent, string name)
        {
            GameObject go = parent.transform is RectTransform ? new GameObject(name, typeof(RectTransform)) : new GameObject(name);
            go.transform.SetParent(parent.transform, false);
            return go;
        }

        public static T Child<T>(Component parent, string name) where T : Component
        {
            return Child(parent, name).AddComponent<T>();
        }

        // A button that plays the button sound when clicked.
        public static Button MakeButton(Component parent, string name)
        {
            Button button = Child<Button>(parent, name);
            button.gameObject.AddComponent<ButtonSoundComponent>();
            return button;
        }

        public static Canvas MakeCanvas()
        {
            return new GameObject("Canvas", typeof(RectTransform), typeof(Canvas), typeof(CanvasScaler)).GetComponent<Canvas>();
        }

        // A prefab (not in the scene) whose root has a T; compose adds its parts.
        public static T Prefab<T>(string name, Action<T> compose = null) where T : Component
        {
            return Engine.BuildPrefab(delegate
            {
                T root = new GameObject(name).AddComponent<T>();
                if (compose != null)
                {
                    compose(root);
                }
                return root.gameObject;
            }).GetComponent<T>();
        }

        // The stage with its pathfinding and room prefab, the units with their brains, the camera and the HUD
        // (UIManager and its panels).
        public static UIManager BuildWorld(Canvas canvas)
        {
            StageManager sm = Make<StageManager>("StageManager", "StageManager");
            sm.gameObject.AddComponent<Pathfinding.Pathfinding>();
            sm.roomPrefab = Prefab<RoomComponent>("Room");

            UnitManager um = Make<UnitManager>("UnitManager", "UnitManager");
            foreach (string brainId in brainIds)
            {
                NonControlBrain brain = ScriptableObject.CreateInstance<NonControlBrain>();
                brain.name = brainId;
                brain.initialUnitTendency = UnitTendency.offensive;
                brain.dynamicUnitTendency = UnitTendency.offensive;
                um.brainList.Add(brain);
            }

            CameraController cc = Make<CameraController>("CameraController", "CameraController");
            cc.mainCamera = Child<Camera>(cc, "Main Camera");
            cc.mainCamera.tag = "MainCamera";

            UIManager uim = Child<UIManager>(canvas, "UIManager");
            uim.tag = "UIManager";
            uim.canvasHudPrefab = Prefab<CanvasHud>("CanvasHud");
            uim.playSpellDock = Child<PlaySpellDock>(uim, "playSpellDock");
            uim.playSpellDock.spellButtonPrefab = Prefab<Button>("button_spell");
            uim.dockPanel = Child<PlayDockPanel>(uim, "panel_dock");
            uim.dockPanel.listItemWrapperPrefab = Prefab<PlayDockListItemWrapper>("listitem_dock", delegate (PlayDockListItemWrapper wrapper)
            {
                wrapper.listItem = Child<PlayDockListItem>(wrapper, "listItem");
            });
            uim.attackRange = Make<AttackRange>("AttackRange");
            uim.toastPanel = Child<ToastPanel>(uim, "panel_toast");
            uim.sceneTransition = Child<SceneTransition>(uim, "panel_scenetransition");
            return uim;
        }

        public static Light MakeSun()
        {
            Light sun = Make<Light>("Sun");
            sun.type = LightType.Directional;
            return sun;
        }
    }
}
