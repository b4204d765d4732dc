/*
 * Prepares the title scene: it sets the game's scene status to main and starts the Facebook SDK
 * unless it is already initialized. After mum.Init it shows the login wrapper with both player
 * wrappers hidden. LoadLobbyScene opens a scene transition and passes GameManager.LoadLobbyScene
 * as its callback.
 */
using UnityEngine;
using Facebook.Unity;

namespace EllaLor
{
    // The title scene's manager (tag MainManager); Consolation.Console sits on the same object.
    public class MainManager : MonoBehaviour
    {
        [Header("UI")]
        public MainUIManager mum;

        void Start()
        {
            GameManager.Instance.sceneStatus = SceneStatus.main;
            if (!FB.IsInitialized)
            {
                FB.Init(OnFacebookInit);
            }
            mum.Init();
            mum.wrapper_login.SetActive(true);
            mum.wrapper_newplayer.SetActive(false);
            mum.wrapper_existplayer.SetActive(false);
        }

        void OnFacebookInit()
        {
            Debug.Log("MainManager.OnFacebookInit() : " + FB.IsInitialized);
        }

        public void LoadLobbyScene()
        {
            mum.sceneTransition.OpenSceneTransition(GameManager.Instance.LoadLobbyScene);
        }
    }
}
