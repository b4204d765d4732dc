/*
 * A persistent singleton that holds what the lobby chose to play (arena or campaign, stage, play
 * type), a seeded random generator for a stage, pause and resume through Time.timeScale, settings
 * read from PlayerPrefs, and scene loading. Each setting is stored as an int flag, where 1 means
 * on, except the camera zoom, which is a float. Every scene change first restores a time scale of
 * 1.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

namespace EllaLor
{
    public class GameManager : MonoBehaviour
    {
        public static GameManager Instance;

        // PlayerPrefs keys of the settings
        private const string prefAutoSpawn = "autoSpawn";
        private const string prefAutoSpell = "autoSpell";
        private const string prefFollowCamera = "followCamera";
        private const string prefUseFlag = "useFlag";
        private const string prefCameraZoom = "cameraZoom";
        private const string prefCameraOrthographic = "cameraOrthographic";
        private const string prefSidePadding = "sidePadding";
        private const string prefDeckIndex = "deckIndex";

        [Header("Camera")]
        public float defaultCameraZoom = 5f;   // orthographic size, Unity's default

        [Header("Random")]
        public bool useRandomSeed = true;
        public string currentSeed = "doona";
        /// <summary>
        /// Unseeded until InitRandomGenerator replaces it.
        /// </summary>
        public System.Random prng = new System.Random();

        [Header("Play")]
        public SceneStatus sceneStatus;
        public PlayType playType;
        public ArenaModel currentArena;
        public CampaignModel currentCampaign;
        public int currentStageId;
        public bool startWithFullSP;

        /// <summary>
        /// The last GameManager to wake becomes Instance and survives scene loads.
        /// </summary>
        private void Awake()
        {
            Instance = this;
            DontDestroyOnLoad(gameObject);
        }

        #region RANDOM

        // The same seed and stage always give the same generator.
        public void InitRandomGenerator(string seed, int stageId)
        {
            // A polynomial string hash over the seed's characters. Unchecked lets it wrap on
            // overflow instead of throwing in a checked context.
            int hash = 17;
            foreach (char c in seed)
            {
                hash = unchecked(hash * 31 + c);
            }
            // The stage id is mixed in last. For seed "ab" and stage 3: 17*31+97=624,
            // 624*31+98=19442, 19442*31+3=602705 is the seed. System.Random repeats its sequence
            // for a fixed seed.
            prng = new System.Random(unchecked(hash * 31 + stageId));
        }

        #endregion

        #region PLAY

        public void SetArena(ArenaModel arena)
        {
            currentArena = arena;
        }

        public void SetCampaign(CampaignModel campaign)
        {
            currentCampaign = campaign;
        }

        public void PauseGame()
        {
            // Freezes everything that scales with time until ResumeGame sets a nonzero scale
            // again.
            Time.timeScale = 0f;
        }

        /// <summary>
        /// The caller passes the scale to go back to, so a speed other than 1 can be restored.
        /// </summary>
        public void ResumeGame(float timeScale)
        {
            Time.timeScale = timeScale;
        }

        #endregion

        #region SETTINGS

        public bool GetAutoSpawn()
        {
            // Missing keys fall back to the default value, so each of these switches is off until
            // it has been stored as 1.
            return PlayerPrefs.GetInt(prefAutoSpawn, 0) == 1;
        }

        public bool GetAutoSpell()
        {
            return PlayerPrefs.GetInt(prefAutoSpell, 0) == 1;
        }

        public void SetAutoSpell(bool value)
        {
            PlayerPrefs.SetInt(prefAutoSpell, value ? 1 : 0);
            // Written to disk at once, so the choice is kept even if the app quits without a
            // normal shutdown.
            PlayerPrefs.Save();
        }

        public bool GetFollowCamera()
        {
            return PlayerPrefs.GetInt(prefFollowCamera, 0) == 1;
        }

        public bool GetUseFlag()
        {
            return PlayerPrefs.GetInt(prefUseFlag, 0) == 1;
        }

        public bool GetSidePadding()
        {
            return PlayerPrefs.GetInt(prefSidePadding, 0) == 1;
        }

        public float GetCameraZoom()
        {
            return PlayerPrefs.GetFloat(prefCameraZoom, defaultCameraZoom);
        }

        public bool IsCameraOrthographic()
        {
            // Unlike the other flags this one defaults to on (1), so the camera is orthographic
            // until it is turned off.
            return PlayerPrefs.GetInt(prefCameraOrthographic, 1) == 1;
        }

        public int GetDeckIndex()
        {
            return PlayerPrefs.GetInt(prefDeckIndex, 0);
        }

        #endregion

        #region SCENE

        // The splash (title) scene is the first scene, Main.
        public void LoadSplashScene()
        {
            LoadScene("Main");
        }

        public void LoadLobbyScene()
        {
            LoadScene("Lobby");
        }

        public void LoadPlayScene()
        {
            LoadScene("Play");
        }

        private void LoadScene(string sceneName)
        {
            // a scene left from the pause panel must not start paused
            Time.timeScale = 1f;
            // Loads by name, so each of these scenes has to be listed in the build settings.
            SceneManager.LoadScene(sceneName);
        }

        #endregion
    }
}
