/*
 * Builds the title scene's objects in one pass. After Managers.Build makes or keeps the shared
 * managers, it turns on SyncManager's dev mode, puts MainUIManager on a new canvas and fills that
 * manager's fields with child objects named after them. The sign-in, new-player and
 * existing-player wrappers hold their own buttons and texts, while the panels and the two
 * OverUIPanel overlays sit directly under the canvas. The dev console and the DEV label start
 * inactive. MainManager comes last, on its own tagged root object, with the Consolation console
 * beside it and a reference to the UI manager.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace EllaLor
{
    // The title: MainManager (with the log console), MainUIManager with its sign-in wrappers, panels and dev console,
    // and the managers. Unnamed engine parts (texts, images, animators, test buttons) are the stand-in's blanks.
    public static class MainScene
    {
        public static void Build()
        {
            // Managers.Build must run first because the next line looks up the SyncManager it
            // makes or keeps; FindObjectOfType gives null when there is none, and setting
            // isDevMode on null would throw.
            Managers.Build();
            Object.FindObjectOfType<SyncManager>().isDevMode = true;    // this development build's scene value

            Canvas canvas = SceneParts.MakeCanvas();
            // MainUIManager sits on the canvas object itself rather than on a child, and is handed
            // that same canvas as a field.
            MainUIManager mum = canvas.gameObject.AddComponent<MainUIManager>();
            mum.canvas = canvas;
            // Both padding arrays are set but hold no entries.
            mum.padding_left = new RectTransform[0];
            mum.padding_right = new RectTransform[0];

            mum.wrapper_login = SceneParts.Child(canvas, "wrapper_login");
            mum.button_facebooklogin = SceneParts.MakeButton(mum.wrapper_login.transform, "button_facebooklogin");
            mum.button_googlelogin = SceneParts.MakeButton(mum.wrapper_login.transform, "button_googlelogin");

            mum.wrapper_newplayer = SceneParts.Child(canvas, "wrapper_newplayer");
            // Child takes a Component, so each wrapper's transform is passed in place of the
            // wrapper GameObject.
            mum.input_playername = SceneParts.Child<InputField>(mum.wrapper_newplayer.transform, "input_playername");
            // The name text and its placeholder are children of the input field's object, not of
            // the wrapper.
            mum.text_newplayername = SceneParts.Child<Text>(mum.input_playername, "text_newplayername");
            mum.text_newplayernameplaceholder = SceneParts.Child<Text>(mum.input_playername, "text_newplayernameplaceholder");
            mum.button_playerconfirm = SceneParts.MakeButton(mum.wrapper_newplayer.transform, "button_playerconfirm");

            mum.wrapper_existplayer = SceneParts.Child(canvas, "wrapper_existplayer");
            mum.text_hello = SceneParts.Child<Text>(mum.wrapper_existplayer.transform, "text_hello");
            mum.button_start = SceneParts.MakeButton(mum.wrapper_existplayer.transform, "button_start");

            mum.sceneTransition = SceneParts.Child<SceneTransition>(canvas, "panel_scenetransition");
            mum.panel_change = SceneParts.Child<ChangePanel>(canvas, "panel_change");
            mum.panel_clientupdate = SceneParts.Child<ClientUpdatePanel>(canvas, "panel_clientupdate");
            mum.panel_agree = SceneParts.Child<AgreePanel>(canvas, "panel_agree");
            mum.toastPanel = SceneParts.Child<ToastPanel>(canvas, "panel_toast");
            mum.resourcesOverUI = SceneParts.Child<OverUIPanel>(canvas, "resourcesOverUI");
            mum.processingOverUI = SceneParts.Child<OverUIPanel>(canvas, "processingOverUI");

            // the dev console (shown in dev mode) with the test buttons
            mum.panel_console = SceneParts.Child(canvas, "panel_console");
            // Deactivating the console's object also hides every button, input and the scroll view
            // made under it below, whatever their own active state.
            mum.panel_console.SetActive(false);
            Transform console = mum.panel_console.transform;
            mum.button_consoleclosebutton = SceneParts.MakeButton(console, "button_consoleclosebutton");
            mum.scrollrect_console = SceneParts.Child<ScrollRect>(console, "scrollrect_console");
            // The container is kept as a Transform, parented under the scroll rect's object rather
            // than directly under the console.
            mum.container_console = SceneParts.Child(mum.scrollrect_console, "container_console").transform;
            // The message item is a prefab built through Engine.BuildPrefab, so it is not placed
            // under the console or the canvas.
            mum.listitem_consolemessage = SceneParts.Prefab<TextMeshProUGUI>("listitem_consolemessage");
            mum.button_importequipment_101_125 = SceneParts.MakeButton(console, "button_importequipment_101_125");
            mum.button_importequipment_126_150 = SceneParts.MakeButton(console, "button_importequipment_126_150");
            mum.button_importequipment_151_175 = SceneParts.MakeButton(console, "button_importequipment_151_175");
            mum.button_importequipment_176_200 = SceneParts.MakeButton(console, "button_importequipment_176_200");
            mum.button_importmaterial = SceneParts.MakeButton(console, "button_importmaterial");
            mum.button_importconsumable = SceneParts.MakeButton(console, "button_importconsumable");
            mum.input_importorder = SceneParts.Child<TMP_InputField>(console, "input_importorder");
            mum.button_importspecificorder = SceneParts.MakeButton(console, "button_importspecificorder");
            mum.button_auth = SceneParts.MakeButton(console, "button_auth");
            mum.button_loadlobby = SceneParts.MakeButton(console, "button_loadlobby");
            // The DEV label hangs from the canvas, outside the console, so hiding the console does
            // not hide it; it gets its text and is then made inactive on its own.
            mum.text_devmode = SceneParts.Child<TextMeshProUGUI>(canvas, "text_devmode");
            mum.text_devmode.text = "DEV";
            mum.text_devmode.gameObject.SetActive(false);

            // MainManager gets a root object of its own, tagged "MainManager", apart from the
            // canvas tree.
            MainManager mm = SceneParts.Make<MainManager>("MainManager", "MainManager");
            mm.gameObject.AddComponent<Consolation.Console>();
            mm.mum = mum;
        }
    }
}
