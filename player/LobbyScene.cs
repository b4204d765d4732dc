using System.Reflection;
using UnityEngine;

namespace EllaLor
{
    // The lobby: the world and HUD of SceneParts, LobbyUIManager with its panels, and LobbyManager with its
    // ObjectPool and TutorialManager.
    public static class LobbyScene
    {
        public static void Build()
        {
            Managers.Build();
            Canvas canvas = SceneParts.MakeCanvas();
            SceneParts.BuildWorld(canvas);

            LobbyUIManager lum = SceneParts.Child<LobbyUIManager>(canvas, "LobbyUIManager");
            lum.tag = "LobbyUIManager";
            AddPanels(lum);

            LobbyManager lm = SceneParts.Make<LobbyManager>("LobbyManager", "LobbyManager");
            lm.gameObject.AddComponent<ObjectPool>();
            lm.gameObject.AddComponent<TutorialManager>();
            lm.sun = SceneParts.MakeSun();
        }

        // Each panel field of parent (the overlay, the panels and their sub-panels) gets a child object of its
        // own named after the field.
        static void AddPanels(Component parent)
        {
            foreach (FieldInfo field in parent.GetType().GetFields())
            {
                if (typeof(LobbyPanel).IsAssignableFrom(field.FieldType) || field.FieldType == typeof(OverUIPanel))
                {
                    Component panel = SceneParts.Child(parent, field.Name).AddComponent(field.FieldType);
                    field.SetValue(parent, panel);
                    AddPanels(panel);
                }
            }
        }
    }
}
