using SYNONEX;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using Pathfinding;
using TMPro;

namespace EllaLor
{
    public class PlayManager : MonoBehaviour
    {
        StageManager _sm;     // Singleton
        UIManager _uim;       // Singleton
        PlayUIManager _pum;   // Singleton
        UnitManager _um;      // Singleton
        CameraController _cc;  // Singleton
        ObjectPool _op;

        [Header("Background")]
        public Renderer backgroundRenderer;
        public Light sun;

        [Header("SP")]
        public int maxSp;
        public int startSp;
        public int currentSp;
        Coroutine spGenerator;

        public bool isAutoSpellOn;
        public bool isAutoSpawn;

        public bool isFollowCamera;

        public bool isUseFlag;

        public bool isLoadingStage;

        public bool isSpeedBoostOn;

        [Header("Reward Transaction")]
        public DDBTransaction rewardTransaction;

        [Header("Play State")]
        public PlaySceneState playSceneState;

        bool isWaitExit;

        [Header("Player Level Up")]
        public bool isLevelUp;

        [Header("Stage Record")]
        public bool isClearGift;

        Coroutine timerCoroutine;
        Coroutine stageClearCoroutine;
        Coroutine autoSpellCoroutine;
        Coroutine autoSpawnCoroutine;
        Coroutine tutorialCoroutine;

        public StageManager sm
        {
            get
            {
                if (_sm == null)
                {
                    _sm = GameObject.FindGameObjectWithTag("StageManager").GetComponent<StageManager>();
                }
                return _sm;
            }
        }

        public UIManager uim
        {
            get
            {
                if (_uim == null)
                {
                    _uim = GameObject.FindGameObjectWithTag("UIManager").GetComponent<UIManager>();
                }
                return _uim;
            }
        }

        public PlayUIManager pum
        {
            get
            {
                if (_pum == null)
                {
                    _pum = GameObject.FindGameObjectWithTag("PlayUIManager").GetComponent<PlayUIManager>();
                }
                return _pum;
            }
        }

        public UnitManager um
        {
            get
            {
                if (_um == null)
                {
                    _um = GameObject.FindGameObjectWithTag("UnitManager").GetComponent<UnitManager>();
                }
                return _um;
            }
        }

        public CameraController cc
        {
            get
            {
                if (_cc == null)
                {
                    _cc = GameObject.FindGameObjectWithTag("CameraController").GetComponent<CameraController>();
                }
                return _cc;
            }
        }

        public ObjectPool op
        {
            get
            {
                if (_op == null)
                {
                    _op = gameObject.GetComponent<ObjectPool>();
                }
                return _op;
            }
        }

        public IEnumerator StageClearHelper(float delay)
        {
            yield return new WaitForSeconds(delay);

            // Play score and open StageResultPanel
            pum.panel_stageresult.OpenStageResultPanel(StageResultType.clear, pum.panel_spoil.expDictionary, pum.panel_spoil.spoilDictionary, true);
        }

        public IEnumerator StageDefeatHelper(StageResultType stageResultType, float delay)
        {
            yield return new WaitForSeconds(delay);

            // Open StageResultPanel
            pum.panel_stageresult.OpenStageResultPanel(stageResultType, pum.panel_spoil.expDictionary, pum.panel_spoil.spoilDictionary, true);
        }

        private void Awake()
        {

        }

        void Start()
        {
            // Wake Lock (forever)
            Screen.sleepTimeout = SleepTimeout.NeverSleep;

            // Change SceneStatus to Play
            GameManager.Instance.sceneStatus = SceneStatus.play;

            playSceneState = PlaySceneState.root;

            Init();
        }

        public void Init()
        {
            // Init Pools
            op.InitStartupPools();

            pum.Init();
            uim.Init();
            um.Init();

            isAutoSpawn = GameManager.Instance.GetAutoSpawn();
            pum.SetAutoSpawnButtonState(isAutoSpawn);

            isFollowCamera = GameManager.Instance.GetFollowCamera();
            pum.SetFollowCameraButtonState(isFollowCamera);
            cc.isFollowCamera = isFollowCamera;

            isUseFlag = GameManager.Instance.GetUseFlag();
            pum.SetUseFlagButtonState(isUseFlag);

            if (GameManager.Instance.playType == PlayType.campaign)
            {
                LoadStage(PlayerManager.Instance.playerData.LastPlayCampaign, PlayerManager.Instance.stageId, null, StageLoadType.court);
            }
            else if (GameManager.Instance.playType == PlayType.arena)
            {
                LoadStage(GameManager.Instance.currentArena.arenaGrade, PlayerManager.Instance.stageId);
            }

            cc.SetCameraSize(GameManager.Instance.GetCameraZoom());
            cc.SetCameraProjection(GameManager.Instance.IsCameraOrthographic());
        }

        private void Update()
        {
            if (Input.GetKeyDown(KeyCode.Escape))
            {
                Debug.Log("BACK!");
                if (Application.platform == RuntimePlatform.Android)
                {
                    OnPressBackButton();
                }
                else
                {
                    OnPressBackButton();
                }
            }
        }

        private void OnPressBackButton()
        {
            Debug.Log("PlayManager.OnPressBackButton() : " + playSceneState.ToString());
            if (playSceneState == PlaySceneState.root)
            {
                if (isWaitExit)
                {
                    Debug.Log("Quit Application");
                    Application.Quit();
                }
                else
                {
                    isWaitExit = true;
                    uim.toastPanel.AddToast(LanguageManager.Instance.GetTranslate("ui_backtoquit"), ToastType.info, 3f);
                    Invoke("OnPressBackButtonHelper", 3f);
                }
            }
            else if (playSceneState == PlaySceneState.pause)
            {
                pum.panel_pause.ClosePausePanel();
                if (isSpeedBoostOn)
                {
                    GameManager.Instance.ResumeGame(1.5f);
                }
                else
                {
                    GameManager.Instance.ResumeGame(1f);
                }
            }
            else if (playSceneState == PlaySceneState.stageinfo)
            {
                pum.panel_stageinfo.CloseStageInfo();
            }
            else if (playSceneState == PlaySceneState.stageresult)
            {
                
            }
        }

        private void OnPressBackButtonHelper()
        {
            isWaitExit = false;
        }

        public void SetBackgroundColor(Color color)
        {
            backgroundRenderer.material.color = color;
        }

        public void SetSunRotation(float intensity, Quaternion sunRotation)
        {
            sun.intensity = intensity;
            sun.transform.rotation = sunRotation;
        }

        public void LoadStage(ArenaGrade arenaGrade, int stageId)
        {
            // Set Arena
            GameManager.Instance.SetArena(RepositoryManager.Instance.GetArena(arenaGrade));

            // Get StageData
            StageModel stageData = RepositoryManager.Instance.GetArenaStageData(arenaGrade, stageId);

            // Get roomId
            int roomId = stageData.GetRandomRoomIdFromRoomSets();

            LoadStage(stageData, arenaGrade, stageId, roomId);
        }

        public void LoadStage(StageModel stageData, ArenaGrade arenaGrade, int stageId, int roomId)
        {
            // SP
            GameManager.Instance.currentStageId = stageId;
            PlayerManager.Instance.stageId = stageId;
            InitSp(PlayType.arena, PlayerManager.Instance.playerData.Level);
            uim.UpdateSpUI(maxSp, currentSp);
            if (spGenerator != null)
            {
                StopCoroutine(spGenerator);
            }

            bool spBoost = false;
            TimeSpan expireTimeSpan = PlayerManager.Instance.GetBuffExpireTime(DDBObjectType.buff_spboost.ToString()).Subtract(DateTime.Now);
            int expireTimeSec = (int)expireTimeSpan.TotalSeconds;
            if (expireTimeSec > 0)
            {
                spBoost = true;
            }

            if (spBoost)
            {
                uim.spAnimator.SetTrigger("boost");
            }
            else
            {
                uim.spAnimator.SetTrigger("reset");
            }

            spGenerator = StartCoroutine(SpAutoFillCo(PlayerManager.Instance.playerData.Level, spBoost));

            // Create Stage with Room
            sm.MakeStage(stageData, StageType.arena, GameManager.Instance.currentStageId, roomId, true);

            // Set Theme
            ThemeInfo themeInfo = RepositoryManager.Instance.GetThemeInfo(stageData.theme);
            SetBackgroundColor(themeInfo.skyColor);
            SetSunRotation(themeInfo.intensity, themeInfo.sunRotation);

            // Set Camera
            cc.isCutScene = false;
            cc.SetCameraAngle(sm.currentRoomData.roomSizeHeight < sm.currentRoomData.roomSizeWidth ? CameraAngleType.horizontal : CameraAngleType.vertical);

            // Process Nexus, Spawner, Copy markers from RoomData
            sm.ProcessRoomRender(stageData, sm.currentRoomData);

            // Init PathFinding
            sm.InitPathFinding(sm.currentRoomData);

            // Unit Think
            RoomComponent roomComponent = sm.currentRoomComponent;
            roomComponent.SetRoomUnitThink(true);

            // Init Unit List
            uim.dockPanel.unitId = string.Empty;
            pum.panel_control.button_gather.interactable = false;

            // UnitCount
            pum.UpdateUnitCountUI();
            uim.dockPanel.InitListItemMessage();
            uim.playSpellDock.ClearPlaySpellDock();
            uim.playSpellDock.SetSpellDockPosition(0);
            uim.playSpellDock.SetSpellDockActive(false);
            uim.attackRange.SetAttackRangeActive(false);
            uim.toastPanel.Reset();
            SetTimer(stageData.time);

            // Flag
            pum.flag.SetFlagPosition(sm.currentRoomData, roomComponent.alphaNexusTower.mapNode);
            pum.flag.SetFlagActive(isUseFlag);

            // Init StageInfoPanel
            pum.LoadStage(stageData, sm.currentRoomData);

            // Init SpoilPanel
            pum.panel_spoil.ResetSpoilPanel();

            // Init BuffPanel
            pum.UpdateBuffButton();

            // Set FilletCamera
            cc.targetUnitMovement = null;
            MapNode alphaMarkerNode = sm.currentRoomData.GetMarker("alpha");
            MapNode cameraMarkerNode = sm.currentRoomData.GetMarker("camera");

            if (cameraMarkerNode != new MapNode(-1, -1))
            {
                cc.SetCameraPosition(cameraMarkerNode);
                cc.followCameraMapNode = cameraMarkerNode;
            }
            else
            {
                cc.SetCameraPosition(alphaMarkerNode);
                cc.followCameraMapNode = alphaMarkerNode;
            }

            cc.AdjustCameraBound();

            // Init Player. Not Exist? Create!
            PlayerManager.Instance.ResetPlayerUnitOp();

            // Init SpawnedPlayerUnitList
            um.spawnedPlayerUnitIdList.Clear();
            um.ClearPlayerUnitComponets();

            // Init TombstoneCounter
            um.ClearTombstoneCounter();

            // Init Unit List
            uim.dockPanel.Init();

            // Init Control Panel
            pum.panel_control.Init();

            // Speed Boost
            bool speedBoost = false;
            expireTimeSpan = PlayerManager.Instance.GetBuffExpireTime(DDBObjectType.buff_speedboost.ToString()).Subtract(DateTime.Now);
            expireTimeSec = (int)expireTimeSpan.TotalSeconds;
            if (expireTimeSec > 0)
            {
                speedBoost = true;
            }

            isSpeedBoostOn = speedBoost;
            if (isSpeedBoostOn)
            {
                Time.timeScale = 1.5f;
            }
            else
            {
                Time.timeScale = 1f;
            }

            // Process Setting
            bool autoSpell = false;
            expireTimeSpan = PlayerManager.Instance.GetBuffExpireTime(DDBObjectType.buff_autospell.ToString()).Subtract(DateTime.Now);
            expireTimeSec = (int)expireTimeSpan.TotalSeconds;
            if (expireTimeSec > 0)
            {
                autoSpell = true;
            }

            if (autoSpell)
            {
                isAutoSpellOn = GameManager.Instance.GetAutoSpell();
                if (isAutoSpellOn)
                {
                    AutoSpell();
                    pum.SetAutoSpellButtonState(true);
                }
                else
                {
                    pum.SetAutoSpellButtonState(false);
                }
            }
            else
            {
                GameManager.Instance.SetAutoSpell(false);
                isAutoSpellOn = false;
                pum.SetAutoSpellButtonState(false);
                StopAutoSpell();
            }

            if (isAutoSpawn)
            {
                AutoSpawn();
            }

            isLoadingStage = false;

            // Tutorial Helper

            if (tutorialCoroutine != null)
            {
                StopCoroutine(tutorialCoroutine);
            }

            pum.tutorialHelper.Reset();
            pum.flag.helper_outline.SetActive(false);

            if (GameManager.Instance.currentCampaign.campaignId.Equals("tutorial") && sm.currentStage.stageId == 1)
            {
                tutorialCoroutine = StartCoroutine(TutorialOneHelper());
            }
            else if (GameManager.Instance.currentCampaign.campaignId.Equals("tutorial") && sm.currentStage.stageId == 2)
            {
                tutorialCoroutine = StartCoroutine(TutorialTwoHelper());
            }
            else if (GameManager.Instance.currentCampaign.campaignId.Equals("tutorial") && sm.currentStage.stageId == 3)
            {
                tutorialCoroutine = StartCoroutine(TutorialFiveHelper());
            }
            else if (GameManager.Instance.currentCampaign.campaignId.Equals("tutorial") && sm.currentStage.stageId == 4)
            {
                tutorialCoroutine = StartCoroutine(TutorialSixHelper());
            }
            else if (GameManager.Instance.currentCampaign.campaignId.Equals("tutorial") && sm.currentStage.stageId == 5)
            {
                tutorialCoroutine = StartCoroutine(TutorialTenHelper());
            }

            // Begin Transaction
            RewardMax rewardMax = sm.GetRewardMax(stageData);

            string jsonMessage = JsonUtility.ToJson(rewardMax);

            StartCoroutine(SyncManager.Instance.GetTransaction(TransactionType.PROGRESSREWARD.ToString(), jsonMessage, PutRewardTransactionHelper));

            if (isLevelUp)
            {
                isLevelUp = false;
                uim.toastPanel.AddToast(LanguageManager.Instance.GetTranslate("ui_islevelup"), ToastType.info, 5f);
            }

            if (isClearGift)
            {
                isClearGift = false;
                uim.toastPanel.AddToast(LanguageManager.Instance.GetTranslate("ui_iscleargift"), ToastType.info, 5f);
            }
        }

        public void LoadStage(string campaignId, int stageId, Action callback, StageLoadType stageLoadType)
        {
            // Set Campaign
            GameManager.Instance.SetCampaign(RepositoryManager.Instance.GetCampaign(campaignId));

            // Get StageData
            StageModel stageData = RepositoryManager.Instance.GetCampaignStageData(GameManager.Instance.currentCampaign.campaignId, stageId);

            // Get roomId
            int roomId = stageData.GetRandomRoomIdFromRoomSets();

            LoadStage(stageData, campaignId, stageId, roomId, callback, stageLoadType);
        }

        public void LoadStage(StageModel stageData, string campaignId, int stageId, int roomId, Action callback, StageLoadType stageLoadType)
        {
            // SP
            GameManager.Instance.currentStageId = stageId;
            PlayerManager.Instance.stageId = stageId;
            InitSp(PlayType.campaign, PlayerManager.Instance.playerData.Level);
            uim.UpdateSpUI(maxSp, currentSp);
            if (spGenerator != null)
            {
                StopCoroutine(spGenerator);
            }

            bool spBoost = false;
            TimeSpan expireTimeSpan = PlayerManager.Instance.GetBuffExpireTime(DDBObjectType.buff_spboost.ToString()).Subtract(DateTime.Now);
            int expireTimeSec = (int)expireTimeSpan.TotalSeconds;
            if (expireTimeSec > 0)
            {
                spBoost = true;
            }

            if (spBoost)
            {
                uim.spAnimator.SetTrigger("boost");
            }
            else
            {
                uim.spAnimator.SetTrigger("reset");
            }

            spGenerator = StartCoroutine(SpAutoFillCo(PlayerManager.Instance.playerData.Level, spBoost));

            // Create Stage with Room
            sm.MakeStage(stageData, StageType.campaign, GameManager.Instance.currentStageId, roomId, true);

            // Set Theme
            ThemeInfo themeInfo = RepositoryManager.Instance.GetThemeInfo(stageData.theme);
            SetBackgroundColor(themeInfo.skyColor);
            SetSunRotation(themeInfo.intensity, themeInfo.sunRotation);

            // Set Camera
            cc.isCutScene = false;
            cc.SetCameraAngle(sm.currentRoomData.roomSizeHeight < sm.currentRoomData.roomSizeWidth ? CameraAngleType.horizontal : CameraAngleType.vertical);

            // Process Nexus, Spawner, Copy markers from RoomData
            sm.ProcessRoomRender(stageData, sm.currentRoomData);

            // Init PathFinding
            sm.InitPathFinding(sm.currentRoomData);

            // Unit Think
            RoomComponent roomComponent = sm.currentRoomComponent;
            roomComponent.SetRoomUnitThink(true);

            // Init Unit List
            uim.dockPanel.unitId = string.Empty;
            pum.panel_control.button_gather.interactable = false;

            // UnitCount
            pum.UpdateUnitCountUI();
            uim.dockPanel.InitListItemMessage();
            uim.playSpellDock.ClearPlaySpellDock();
            uim.playSpellDock.SetSpellDockPosition(0);
            uim.playSpellDock.SetSpellDockActive(false);
            uim.attackRange.SetAttackRangeActive(false);
            uim.toastPanel.Reset();
            SetTimer(stageData.time);

            // Flag
            pum.flag.SetFlagPosition(sm.currentRoomData, roomComponent.alphaNexusTower.mapNode);
            pum.flag.SetFlagActive(isUseFlag);

            // Init StageInfoPanel
            pum.LoadStage(stageData, sm.currentRoomData);

            // Init SpoilPanel
            pum.panel_spoil.ResetSpoilPanel();

            // Init BuffPanel
            pum.UpdateBuffButton();

            // Set FilletCamera
            cc.targetUnitMovement = null;
            MapNode alphaMarkerNode = sm.currentRoomData.GetMarker("alpha");
            MapNode cameraMarkerNode = sm.currentRoomData.GetMarker("camera");

            if (cameraMarkerNode != new MapNode(-1, -1))
            {
                cc.SetCameraPosition(cameraMarkerNode);
                cc.followCameraMapNode = cameraMarkerNode;
            }
            else
            {
                cc.SetCameraPosition(alphaMarkerNode);
                cc.followCameraMapNode = alphaMarkerNode;
            }

            cc.AdjustCameraBound();

            // Init Player. Not Exist? Create!
            PlayerManager.Instance.ResetPlayerUnitOp();

            // Init SpawnedPlayerUnitList
            um.spawnedPlayerUnitIdList.Clear();
            um.ClearPlayerUnitComponets();

            // Init TombstoneCounter
            um.ClearTombstoneCounter();

            // Init Unit List
            uim.dockPanel.Init();

            // Init Control Panel
            pum.panel_control.Init();

            if (callback != null)
            {
                callback();
            }

            // Speed Boost
            bool speedBoost = false;
            expireTimeSpan = PlayerManager.Instance.GetBuffExpireTime(DDBObjectType.buff_speedboost.ToString()).Subtract(DateTime.Now);
            expireTimeSec = (int)expireTimeSpan.TotalSeconds;
            if (expireTimeSec > 0)
            {
                speedBoost = true;
            }

            isSpeedBoostOn = speedBoost;
            if (isSpeedBoostOn)
            {
                Time.timeScale = 1.5f;
            }
            else
            {
                Time.timeScale = 1f;
            }

            // Process Setting
            bool autoSpell = false;
            expireTimeSpan = PlayerManager.Instance.GetBuffExpireTime(DDBObjectType.buff_autospell.ToString()).Subtract(DateTime.Now);
            expireTimeSec = (int)expireTimeSpan.TotalSeconds;
            if (expireTimeSec > 0)
            {
                autoSpell = true;
            }

            if (autoSpell)
            {
                isAutoSpellOn = GameManager.Instance.GetAutoSpell();
                if (isAutoSpellOn)
                {
                    AutoSpell();
                    pum.SetAutoSpellButtonState(true);
                }
                else
                {
                    pum.SetAutoSpellButtonState(false);
                }
            }
            else
            {
                GameManager.Instance.SetAutoSpell(false);
                isAutoSpellOn = false;
                pum.SetAutoSpellButtonState(false);
                StopAutoSpell();
            }

            if (isAutoSpawn)
            {
                AutoSpawn();
            }

            isLoadingStage = false;

            // Tutorial Helper

            if (tutorialCoroutine != null)
            {
                StopCoroutine(tutorialCoroutine);
            }

            pum.tutorialHelper.Reset();
            pum.flag.helper_outline.SetActive(false);

            if (GameManager.Instance.currentCampaign.campaignId.Equals("tutorial") && sm.currentStage.stageId == 1)
            {
                tutorialCoroutine = StartCoroutine(TutorialOneHelper());
            }
            else if (GameManager.Instance.currentCampaign.campaignId.Equals("tutorial") && sm.currentStage.stageId == 2)
            {
                tutorialCoroutine = StartCoroutine(TutorialTwoHelper());
            }
            else if (GameManager.Instance.currentCampaign.campaignId.Equals("tutorial") && sm.currentStage.stageId == 3)
            {
                tutorialCoroutine = StartCoroutine(TutorialFiveHelper());
            }
            else if (GameManager.Instance.currentCampaign.campaignId.Equals("tutorial") && sm.currentStage.stageId == 4)
            {
                tutorialCoroutine = StartCoroutine(TutorialSixHelper());
            }
            else if (GameManager.Instance.currentCampaign.campaignId.Equals("tutorial") && sm.currentStage.stageId == 5)
            {
                tutorialCoroutine = StartCoroutine(TutorialTenHelper());
            }

            // Begin Transaction
            RewardMax rewardMax = sm.GetRewardMax(stageData);

            string jsonMessage = JsonUtility.ToJson(rewardMax);

            StartCoroutine(SyncManager.Instance.GetTransaction(TransactionType.PROGRESSREWARD.ToString(), jsonMessage, PutRewardTransactionHelper));

            if (isLevelUp)
            {
                isLevelUp = false;
                uim.toastPanel.AddToast(LanguageManager.Instance.GetTranslate("ui_islevelup"), ToastType.info, 5f);
            }

            if (isClearGift)
            {
                isClearGift = false;
                uim.toastPanel.AddToast(LanguageManager.Instance.GetTranslate("ui_iscleargift"), ToastType.info, 5f);
            }
        }

        private void PutRewardTransactionHelper(DDBTransaction transaction)
        {
            rewardTransaction = transaction;
        }

        public void SetTimer(int value)
        {
            if (timerCoroutine != null)
            {
                StopTimer();
            }

            if (value != -1)
            {
                timerCoroutine = StartCoroutine(SetTimerHelper(value));
            }
            else
            {
                SetInfinityTime();
            }
        }

        public void StopTimer()
        {
            if (timerCoroutine != null)
            {
                StopCoroutine(timerCoroutine);
            }

            pum.text_time.text = pum.text_time2.text = "--:--";
        }

        IEnumerator SetTimerHelper(int count)
        {
            while (count > 0)
            {
                count--;
                int minute = count / 60;
                int second = (count % 60);
                pum.text_time.text = pum.text_time2.text = minute.ToString("00") + ":" + second.ToString("00");
                yield return new WaitForSeconds(1f);
            }

            StageClearFailure(StageResultType.timeout);
        }

        private void SetInfinityTime()
        {
            pum.text_time.text = pum.text_time2.text = "--:--";
            uim.toastPanel.AddToast(LanguageManager.Instance.GetTranslate("ui_infinitytime"), ToastType.info, 5f);
        }

        public void LoadNextStage()
        {
            if (sm.currentStage.nextStageId != -1)
            {
                // Go to next stage
                pum.stageTransition.OpenStageTransition(LoadStageHelper, GameManager.Instance.currentCampaign.campaignId, sm.currentStage.nextStageId, StageLoadType.advance);
            }
            else
            {
                // Last stage
                LoadLobbyScene();
            }
        }

        public void LoadCurrentStage()
        {
            pum.stageTransition.OpenStageTransition(LoadStageHelper, GameManager.Instance.currentCampaign.campaignId, sm.currentStage.stageId, StageLoadType.court);
        }

        public void LoadPrevStage()
        {
            if (sm.currentStage.prevStageId != -1)
            {
                // Go to previous stage
                pum.stageTransition.OpenStageTransition(LoadStageHelper, GameManager.Instance.currentCampaign.campaignId, sm.currentStage.prevStageId, StageLoadType.retreat);
            }
            else
            {
                // First stage
                pum.stageTransition.OpenStageTransition(LoadStageHelper, GameManager.Instance.currentCampaign.campaignId, sm.currentStage.stageId, StageLoadType.retreat);
            }
        }

        public void LoadStageHelper(string campaignId, int stageId, StageLoadType stageLoadType)
        {
            LoadStage(campaignId, stageId, pum.stageTransition.CloseStageTransition, stageLoadType);
        }

        public void StageClearSuccess(float delay = 2f)
        {
            if (isLoadingStage)
            {
                return;
            }
            else
            {
                isLoadingStage = true;

                // Stop Unit Thinking
                sm.currentRoomComponent.SetRoomUnitThink(false);

                // Stop Tower Thinking
                sm.currentRoomComponent.SetRoomTowerThink(false);

                // Stop PathRequestManager PathFinding
                sm.pf.StopFindPath();
                PathRequestManager.ClearPathRequestQueue();

                // Stop AutoSpawn
                StopAutoSpawn();

                // Stop Timer
                StopTimer();

                StartCoroutine(StageClearHelper(delay));
            }
        }

        public void StageClearFailure(StageResultType stageResultType)
        {
            if (isLoadingStage)
            {
                return;
            }
            else
            {
                isLoadingStage = true;

                // Stop Unit Thinking
                sm.currentRoomComponent.SetRoomUnitThink(false);

                // Stop PathRequestManager PathFinding
                sm.pf.StopFindPath();
                PathRequestManager.ClearPathRequestQueue();

                // Stop AutoSpawn
                StopAutoSpawn();

                // Stop Timer
                StopTimer();

                StartCoroutine(StageDefeatHelper(stageResultType, 2f));
            }
        }

        private IEnumerator StageReloadHelper(int count)
        {
            pum.text_stagename.text = LanguageManager.Instance.GetTranslate("ui_reloadstage");
            pum.lc_stagename.UpdateFontSize();
            pum.lc_stagename.UpdateFontType();

            while (count > 0)
            {
                count--;
                int minute = count / 60;
                int second = (count % 60);
                pum.text_time.text = pum.text_time2.text = minute.ToString("00") + ":" + second.ToString("00");
                yield return new WaitForSeconds(1f);
            }

            LoadCurrentStage();
        }

        private void InitSp(PlayType playType, int playerLevel)
        {
            maxSp = 20 + (playerLevel - 1) * 10;
            startSp = 10 + (playerLevel - 1) * 2;

            if (playType == PlayType.arena)
            {
                startSp = Mathf.Clamp(startSp * 2, 0, maxSp);
            }

            if (GameManager.Instance.startWithFullSP)
            {
                GameManager.Instance.startWithFullSP = false;
                startSp = maxSp;
            }

            currentSp = startSp;
        }

        public void AddSp(int value)
        {
            currentSp = Mathf.Clamp(currentSp + value, 0, maxSp);
        }

        private IEnumerator SpAutoFillCo(int playerLevel, bool spBoost)
        {
            float fillTick = 0.02586207f;
            float spFillDelay = 1f - (playerLevel - 1) * fillTick;

            if (spBoost)
            {
                spFillDelay /= 2f;
            }

            while (true)
            {
                yield return new WaitForSeconds(spFillDelay);
                AddSp(1);
                uim.UpdateSpUI(maxSp, currentSp);
            }
        }

        public void AutoSpell()
        {
            StopAutoSpell();
            autoSpellCoroutine = StartCoroutine(AutoSpellHelper());
        }

        public void StopAutoSpell()
        {
            if (autoSpellCoroutine != null)
            {
                StopCoroutine(autoSpellCoroutine);
            }
        }

        IEnumerator AutoSpellHelper()
        {
            float initialDelay = 1f;
#if UNITY_EDITOR
            float spellDelay = 0.5f;
#else
            float spellDelay = 3f;
#endif
            yield return new WaitForSeconds(initialDelay);

            List<Formation> formationList;
            List<UnitModel> unitDataList = new List<UnitModel>();
            while (true)
            {
                // Exception case
                if (isLoadingStage)
                {
                    yield return new WaitForSeconds(spellDelay);
                    continue;
                }

                // No need to process AutoSpell, when player unit can spawn
                formationList = RepositoryManager.Instance.GetDeck(GameManager.Instance.GetDeckIndex());
                unitDataList = new List<UnitModel>();
                foreach (Formation formation in formationList)
                {
                    if (!um.spawnedPlayerUnitIdList.Contains(formation.unitId) && formation.unitId != null && !formation.unitId.Equals(string.Empty))
                    {
                        unitDataList.Add(RepositoryManager.Instance.GetPlayerUnitDataFromUnitId(formation.unitId));
                    }
                }

                // Filter unit by cost
                int numberOfSpawnableUnit = unitDataList.Count;
                foreach (UnitModel unitData in unitDataList)
                {
                    // Exist?
                    if (um.spawnedPlayerUnitIdList.Contains(unitData.unitId))
                    {
                        numberOfSpawnableUnit--;
                        continue;
                    }

                    // Dead?
                    if (PlayerManager.Instance.playerUnitOpDictionary[unitData.unitId].isDead)
                    {
                        numberOfSpawnableUnit--;
                        continue;
                    }
                }

                if (numberOfSpawnableUnit > 0 && GameManager.Instance.GetAutoSpawn())
                {
                    yield return new WaitForSeconds(spellDelay);
                    continue;
                }

                // Check All Ghost Revive 
                TombstoneComponent[] tombstones = Resources.FindObjectsOfTypeAll(typeof(TombstoneComponent)) as TombstoneComponent[];

                SpellModel reviveSpellData = RepositoryManager.Instance.GetSpellData(SpellType.spell_revive.ToString());
                bool useReviveSpell = false;

                if (tombstones.Length > 0)
                {
                    foreach (TombstoneComponent tomb in tombstones)
                    {
                        if (string.IsNullOrEmpty(tomb.unitId))
                        {
                            continue;
                        }

                        UnitModel unitData = RepositoryManager.Instance.GetPlayerUnitDataFromUnitId(tomb.unitId);
                        UnitMeta unitMeta = RepositoryManager.Instance.GetPlayerUnitMeta(unitData.unitId);
                        int unitLevel = unitMeta.level;
                        int reviveSpellCost = (int)(reviveSpellData.sp + (reviveSpellData.sp * ((unitLevel - 1) / 15)));

                        if (currentSp >= reviveSpellCost)
                        {
                            useReviveSpell = um.UseReviveSpell(unitData);

                            if (useReviveSpell)
                            {
                                // Spell active, Label hide
                                pum.dockPanel.dockUnitWrapperDictionary[unitData.unitId].SetSpellActive(true);
                                pum.dockPanel.dockUnitWrapperDictionary[unitData.unitId].SetReviveButtonActive(false);
                            }

                            break;
                        }
                    }
                }

                if (useReviveSpell)
                {
                    yield return new WaitForSeconds(spellDelay);
                    continue;
                }

                // Check Player_Shield Spell
                List<UnitThinker> shieldCasters = GetUnitWithShieldSpell();
                SpellModel shieldSpellData = RepositoryManager.Instance.GetSpellData(SpellType.spell_shield.ToString());
                bool useShieldSpell = false;

                if (shieldCasters.Count > 0)
                {
                    foreach (UnitThinker unit in shieldCasters)
                    {
                        if (useShieldSpell == true)
                        {
                            break;
                        }

                        string casterUnitId = unit.unitData.unitId;
                        UnitModel unitData = RepositoryManager.Instance.GetPlayerUnitDataFromUnitId(casterUnitId);
                        List<UnitItem> unitItems = PlayerManager.Instance.GetUnitItems(true, casterUnitId);
                        int spellLevel = unitItems[UnitEquipment.weaponSlotIndex].level;
                        int shieldSpellCost = (int)(shieldSpellData.sp + (shieldSpellData.sp * ((spellLevel - 1) / 15)));

                        PlayDockListItemWrapper wrapper = pum.dockPanel.dockUnitWrapperDictionary[casterUnitId];
                        
                        unitDataList.Clear();
                        if (currentSp >= shieldSpellCost && wrapper.isCoolReady)
                        {
                            foreach (Formation formation in formationList)
                            {
                                if (um.spawnedPlayerUnitIdList.Contains(formation.unitId) && formation.unitId != null && !formation.unitId.Equals(string.Empty))
                                {
                                    unitDataList.Add(RepositoryManager.Instance.GetPlayerUnitDataFromUnitId(formation.unitId));
                                }
                            }

                            foreach (UnitModel data in unitDataList)
                            {
                                UnitThinker target = um.GetPlayerUnitComponent(data.unitId);
                                if (!target.unitHealth.dead && target.unitHealth.shield < 1 && currentSp >= shieldSpellCost)
                                {
                                    useShieldSpell = um.UseShieldSpell(unitData, unitItems[UnitEquipment.weaponSlotIndex], target);

                                    if (useShieldSpell)
                                    {
                                        wrapper.coolTimeCurrent = 0;
                                        wrapper.isCoolReady = false;
                                        break;
                                    }
                                }
                            }
                        }
                    }
                }

                if (useShieldSpell)
                {
                    yield return new WaitForSeconds(spellDelay);
                    continue;
                }

                // Check Player_Heal Spell
                List<UnitThinker> healCasters = GetUnitWithHealSpell();
                SpellModel healSpellData = RepositoryManager.Instance.GetSpellData(SpellType.spell_heal.ToString());
                bool useHealSpell = false;

                if (healCasters.Count > 0)
                {
                    foreach (UnitThinker unit in healCasters)
                    {
                        if (useHealSpell == true)
                        {
                            break;
                        }

                        string casterUnitId = unit.unitData.unitId;
                        UnitModel unitData = RepositoryManager.Instance.GetPlayerUnitDataFromUnitId(casterUnitId);
                        List<UnitItem> unitItems = PlayerManager.Instance.GetUnitItems(true, casterUnitId);
                        int spellLevel = unitItems[UnitEquipment.weaponSlotIndex].level;
                        int healSpellCost = (int)(healSpellData.sp + (healSpellData.sp * ((spellLevel - 1) / 15)));

                        PlayDockListItemWrapper wrapper = pum.dockPanel.dockUnitWrapperDictionary[casterUnitId];

                        unitDataList.Clear();
                        if (currentSp >= healSpellCost && wrapper.isCoolReady)
                        {
                            foreach (Formation formation in formationList)
                            {
                                if (um.spawnedPlayerUnitIdList.Contains(formation.unitId) && formation.unitId != null && !formation.unitId.Equals(string.Empty))
                                {
                                    unitDataList.Add(RepositoryManager.Instance.GetPlayerUnitDataFromUnitId(formation.unitId));
                                }
                            }

                            foreach (UnitModel data in unitDataList)
                            {
                                UnitThinker target = um.GetPlayerUnitComponent(data.unitId);
                                if (!target.unitHealth.dead)
                                {
                                    int targetLevel = RepositoryManager.Instance.GetPlayerUnitMeta(data.unitId).level;

                                    UnitUpgrade unitUpgrade = RepositoryManager.Instance.GetUnitUpgrade(data.unitType, targetLevel);
                                    int targetStartingLife = target.unitHealth.startingLife;
                                    int targetLife = target.unitHealth.life;

                                    if ((targetLife) < (targetStartingLife / 2) && (currentSp >= healSpellCost))
                                    {
                                        useHealSpell = um.UseHealSpell(unitData, unitItems[UnitEquipment.weaponSlotIndex], target);

                                        if (useHealSpell)
                                        {
                                            wrapper.coolTimeCurrent = 0;
                                            wrapper.isCoolReady = false;
                                            break;
                                        }
                                    }
                                }
                            }
                        }
                    }
                }

                if (useHealSpell)
                {
                    yield return new WaitForSeconds(spellDelay);
                    continue;
                }

                // Check Player_Potion Spell
                List<UnitThinker> potionCasters = GetUnitWithPotionSpell();
                SpellModel potionSpellData = RepositoryManager.Instance.GetSpellData(SpellType.spell_potion.ToString());
                bool usePotionSpell = false;

                if (potionCasters.Count > 0)
                {
                    foreach (UnitThinker unit in potionCasters)
                    {
                        if (usePotionSpell == true)
                        {
                            break;
                        }

                        string casterUnitId = unit.unitData.unitId;
                        UnitModel unitData = RepositoryManager.Instance.GetPlayerUnitDataFromUnitId(casterUnitId);

                        int unitLevel = RepositoryManager.Instance.GetPlayerUnitMeta(unitData.unitId).level;

                        UnitUpgrade unitUpgrade = RepositoryManager.Instance.GetUnitUpgrade(unitData.unitType, unitLevel);
                        int unitStartingLife = unit.unitHealth.startingLife;
                        int unitLife = unit.unitHealth.life;

                        int potionSpellCost = (int)(potionSpellData.sp + (potionSpellData.sp * ((unitLevel - 1) / 30)));

                        PlayDockListItemWrapper wrapper = pum.dockPanel.dockUnitWrapperDictionary[casterUnitId];

                        if (!unit.unitHealth.isPotioning && unitLife < unitStartingLife / 2 && currentSp >= potionSpellCost && wrapper.isCoolReady)
                        {
                            usePotionSpell = um.UsePotionSpell(unitData);

                            if (usePotionSpell)
                            {
                                wrapper.coolTimeCurrent = 0;
                                wrapper.isCoolReady = false;
                                break;
                            }
                        }
                    }
                }

                if (usePotionSpell)
                {
                    yield return new WaitForSeconds(spellDelay);
                    continue;
                }

                yield return new WaitForSeconds(spellDelay);
            }
        }

        private List<UnitThinker> GetUnitWithShieldSpell()
        {
            List<UnitThinker> result = new List<UnitThinker>();

            List<Formation> formationList = RepositoryManager.Instance.GetDeck(GameManager.Instance.GetDeckIndex());

            foreach (Formation formation in formationList)
            {
                if (!string.IsNullOrEmpty(formation.unitId))
                {
                    List<UnitItem> unitItems = PlayerManager.Instance.GetUnitItems(true, formation.unitId);

                    if (unitItems[UnitEquipment.weaponSlotIndex] != null)
                    {
                        UnitItem unitItem = unitItems[UnitEquipment.weaponSlotIndex];
                        WeaponModel weaponData = (WeaponModel)RepositoryManager.Instance.GetItemData(unitItem.itemId);

                        if (weaponData.spellOption != null)
                        {
                            if (weaponData.spellOption.optionId.Equals(SpellType.spell_shield.ToString()) && um.spawnedPlayerUnitIdList.Contains(formation.unitId) && !PlayerManager.Instance.playerUnitOpDictionary[formation.unitId].isDead)
                            {
                                UnitThinker target = um.GetPlayerUnitComponent(formation.unitId);

                                result.Add(target);
                            }
                        }
                    }
                }
            }

            return result;
        }

        private List<UnitThinker> GetUnitWithHealSpell()
        {
            List<UnitThinker> result = new List<UnitThinker>();

            List<Formation> formationList = RepositoryManager.Instance.GetDeck(GameManager.Instance.GetDeckIndex());

            foreach (Formation formation in formationList)
            {
                if (!string.IsNullOrEmpty(formation.unitId))
                {
                    List<UnitItem> unitItems = PlayerManager.Instance.GetUnitItems(true, formation.unitId);

                    if (unitItems[UnitEquipment.weaponSlotIndex] != null)
                    {
                        UnitItem unitItem = unitItems[UnitEquipment.weaponSlotIndex];
                        WeaponModel weaponData = (WeaponModel)RepositoryManager.Instance.GetItemData(unitItem.itemId);

                        if (weaponData.spellOption != null)
                        {
                            if (weaponData.spellOption.optionId.Equals(SpellType.spell_heal.ToString()) && um.spawnedPlayerUnitIdList.Contains(formation.unitId) && !PlayerManager.Instance.playerUnitOpDictionary[formation.unitId].isDead)
                            {
                                UnitThinker target = um.GetPlayerUnitComponent(formation.unitId);

                                result.Add(target);
                            }
                        }
                    }
                }
            }

            return result;
        }

        private List<UnitThinker> GetUnitWithPotionSpell()
        {
            List<UnitThinker> result = new List<UnitThinker>();

            List<Formation> formationList = RepositoryManager.Instance.GetDeck(GameManager.Instance.GetDeckIndex());

            foreach (Formation formation in formationList)
            {
                if (!string.IsNullOrEmpty(formation.unitId))
                {
                    List<UnitItem> unitItems = PlayerManager.Instance.GetUnitItems(true, formation.unitId);

                    if (unitItems[UnitEquipment.weaponSlotIndex] == null && unitItems[UnitEquipment.toolSlotIndex] == null && um.spawnedPlayerUnitIdList.Contains(formation.unitId) && !PlayerManager.Instance.playerUnitOpDictionary[formation.unitId].isDead)
                    {
                        UnitThinker target = um.GetPlayerUnitComponent(formation.unitId);

                        result.Add(target);
                    }
                }
            }

            return result;
        }

        public void AutoSpawn()
        {
            StopAutoSpawn();
            autoSpawnCoroutine = StartCoroutine(AutoSpawnHelper());
        }

        public void StopAutoSpawn()
        {
            if (autoSpawnCoroutine != null)
            {
                StopCoroutine(autoSpawnCoroutine);
            }
        }

        IEnumerator AutoSpawnHelper()
        {
            float initialDelay = 1f;
            float spawnDelay = 1f;

            yield return new WaitForSeconds(initialDelay);

            List<Formation> formationList;
            List<UnitModel> unitDataList = new List<UnitModel>();

            while (true)
            {
                // Exception case
                if (isLoadingStage)
                {
                    yield return new WaitForSeconds(spawnDelay);
                    continue;
                }

                formationList = RepositoryManager.Instance.GetDeck(GameManager.Instance.GetDeckIndex());
                unitDataList = new List<UnitModel>();
                foreach (Formation formation in formationList)
                {
                    if (!um.spawnedPlayerUnitIdList.Contains(formation.unitId) && formation.unitId != null && !formation.unitId.Equals(string.Empty))
                    {
                        unitDataList.Add(RepositoryManager.Instance.GetPlayerUnitDataFromUnitId(formation.unitId));
                    }
                }

                if (unitDataList.Count == 0)
                {
                    yield return new WaitForSeconds(spawnDelay);
                    continue;
                }

                // If auto spawn is on, spawn permissible unit
                // Spawn all units in he deck, but take care not to overlap cost
                bool spawnSuccess = false;
                bool notEnoughSp = false;
                foreach (UnitModel unitData in unitDataList)
                {
                    if (notEnoughSp)
                    {
                        break;
                    }

                    UnitMeta unitMeta = RepositoryManager.Instance.GetPlayerUnitMeta(unitData.unitId);
                    UnitUpgrade unitUpgrade = RepositoryManager.Instance.GetUnitUpgrade(unitData.unitType, unitMeta.level);

                    if (currentSp >= unitUpgrade.sp)
                    {
                        // Spawn
                        List<MapNode> availableNode = new List<MapNode>();
                        foreach (GreenZoneComponent zone in sm.currentRoomComponent.greenZones)
                        {
                            availableNode.Add(zone.mapNode);
                        }
                        if (um.TrySpawnPlayerUnit(unitData.unitId, availableNode, unitUpgrade.sp))
                        {
                            Formation formation = RepositoryManager.Instance.GetFormation(GameManager.Instance.GetDeckIndex(), unitData.unitId);
                            uim.dockPanel.SetListItemMessage(formation.slotIndex, LanguageManager.Instance.GetTranslate("ui_running"));

                            AddSp(-unitUpgrade.sp);
                            uim.UpdateSpUI(maxSp, currentSp);
                            spawnSuccess = true;

                            // Reset UnitDock state
                            if (string.IsNullOrEmpty(uim.dockPanel.unitId))
                            {
                                uim.dockPanel.SelectDockListItem(null);
                            }
                            else
                            {
                                if (uim.dockPanel.dockUnitDictionary.ContainsKey(uim.dockPanel.unitId))
                                {
                                    // 선택된 유닛이 존재하면 도크에 표시된 정보를 갱신한다
                                    string selectedUnitId = uim.dockPanel.unitId;
                                    uim.dockPanel.unitId = string.Empty;
                                    pum.panel_control.button_gather.interactable = false;
                                    uim.dockPanel.SelectDockListItem(uim.dockPanel.dockUnitDictionary[selectedUnitId]);
                                }
                                else
                                {
                                    // 선택된 유닛이 존재하지 않으면 도크도 표시하지 않는다
                                    uim.dockPanel.SelectDockListItem(null);
                                }
                            }

                            PlayDockListItemWrapper wrapper = pum.dockPanel.dockUnitWrapperDictionary[unitData.unitId];
                            wrapper.SetSpellActive(true);
                            wrapper.SetLabelActive(false);
                        }
                    }
                    else
                    {
                        notEnoughSp = true;
                    }
                    yield return new WaitForSeconds(spawnDelay);
                }

                if (!spawnSuccess)
                {
                    yield return new WaitForSeconds(spawnDelay);
                    continue;
                }
            }
        }

        public void CheckAllUnitGhost()
        {
            // Check Ghost
            int numberOfGhosts = 0;
            foreach (GameObject goThing in sm.currentRoomComponent.thingGameObjectList)
            {
                if (goThing.GetComponent<TombstoneComponent>() != null)
                {
                    numberOfGhosts++;
                }
            }

            if (numberOfGhosts != 0)
            {
                return;
            }

            // Check all unit dead
            bool allDead = true;
            List<Formation> formationList = RepositoryManager.Instance.GetDeck(GameManager.Instance.GetDeckIndex());
            foreach (Formation formation in formationList)
            {
                if (formation.unitId == null || formation.unitId.Equals(string.Empty))
                {
                    continue;
                }

                ObjectProperty op = PlayerManager.Instance.GetPlayerUnitOp(formation.unitId);
                if (op.isDead == false)
                {
                    allDead = false;
                    break;
                }
            }

            // Notify StageClearFailure
            if (allDead)
            {
                StageClearFailure(StageResultType.extermination);
            }
        }

        IEnumerator TutorialOneHelper()
        {
            pum.tutorialHelper.Reset();

            // Hardcoding
            yield return new WaitForSeconds(1f);

            List<Formation> formationList = RepositoryManager.Instance.GetDeck(GameManager.Instance.GetDeckIndex());
            int unitCountInDeck = 0;
            for (int i = 0; i < formationList.Count; i++)
            {
                Formation formation = formationList[i];
                if (formation.unitId != null && formation.unitId != null && !formation.unitId.Equals(string.Empty))
                {
                    unitCountInDeck++;
                }
            }

            if (unitCountInDeck == 0)
            {
                // Notify
                uim.toastPanel.AddToast(LanguageManager.Instance.GetTranslate("tutorial_1_1"), ToastType.info, 12f);
            }
            else
            {
                pum.tutorialHelper.Reset();
                pum.tutorialHelper.helper_autospawn.SetActive(true);
                // Notify
                uim.toastPanel.AddToast(LanguageManager.Instance.GetTranslate("tutorial_1_6"), ToastType.info, 6f);
                yield return new WaitForSeconds(6f);

                pum.tutorialHelper.Reset();
                // Notify
                uim.toastPanel.AddToast(LanguageManager.Instance.GetTranslate("tutorial_1_3"), ToastType.info, 6f);
                yield return new WaitForSeconds(6f);

                pum.tutorialHelper.helper_autospawn.SetActive(true);
                pum.tutorialHelper.helper_unitdock.SetActive(true);
                // Notify
                uim.toastPanel.AddToast(LanguageManager.Instance.GetTranslate("tutorial_1_4"), ToastType.info, 6f);
                yield return new WaitForSeconds(6f);

                pum.tutorialHelper.Reset();
                // Notify
                uim.toastPanel.AddToast(LanguageManager.Instance.GetTranslate("tutorial_1_5"), ToastType.info, 6f);
            }

            yield return new WaitForSeconds(6f);

            pum.tutorialHelper.Reset();
        }

        IEnumerator TutorialTwoHelper()
        {
            pum.tutorialHelper.Reset();

            // Hardcoding
            yield return new WaitForSeconds(1f);

            if (!GameManager.Instance.GetAutoSpawn())
            {
                pum.tutorialHelper.helper_unitdock.SetActive(true);
                // Notify
                uim.toastPanel.AddToast(LanguageManager.Instance.GetTranslate("tutorial_2_1"), ToastType.info, 12f);
                yield return new WaitForSeconds(12f);
            }

            pum.tutorialHelper.Reset();
            pum.tutorialHelper.helper_playersp.SetActive(true);
            // Notify
            uim.toastPanel.AddToast(LanguageManager.Instance.GetTranslate("tutorial_2_2"), ToastType.info, 12f);
            yield return new WaitForSeconds(12f);

            pum.tutorialHelper.Reset();
            pum.tutorialHelper.helper_currency.SetActive(true);
            // Notify
            uim.toastPanel.AddToast(LanguageManager.Instance.GetTranslate("tutorial_2_3"), ToastType.info, 12f);
            yield return new WaitForSeconds(12f);

            pum.tutorialHelper.Reset();
        }

        IEnumerator TutorialFiveHelper()
        {
            pum.tutorialHelper.Reset();

            // Hardcoding
            yield return new WaitForSeconds(1f);

            // Notify
            uim.toastPanel.AddToast(LanguageManager.Instance.GetTranslate("tutorial_5_1"), 12f, ToastType.info, DefinedResourcesKeyType.pickaxe_ironpickaxe.ToString());
            yield return new WaitForSeconds(12f);

            pum.tutorialHelper.Reset();
            // Notify
            uim.toastPanel.AddToast(LanguageManager.Instance.GetTranslate("tutorial_5_2"), 12f, ToastType.info, DefinedResourcesKeyType.material_iron.ToString());
            yield return new WaitForSeconds(12f);

            pum.tutorialHelper.Reset();
        }

        IEnumerator TutorialSixHelper()
        {
            pum.tutorialHelper.Reset();

            // Hardcoding
            yield return new WaitForSeconds(1f);

            // Notify
            uim.toastPanel.AddToast(LanguageManager.Instance.GetTranslate("tutorial_6_1"), 12f, ToastType.info, DefinedResourcesKeyType.axe_ironaxe.ToString());
            yield return new WaitForSeconds(12f);

            pum.tutorialHelper.Reset();
            // Notify
            uim.toastPanel.AddToast(LanguageManager.Instance.GetTranslate("tutorial_6_2"), 12f, ToastType.info, DefinedResourcesKeyType.material_lumber.ToString());
            yield return new WaitForSeconds(12f);

            pum.tutorialHelper.Reset();
            // Notify
            uim.toastPanel.AddToast(LanguageManager.Instance.GetTranslate("tutorial_6_3"), ToastType.info, 12f);
            yield return new WaitForSeconds(12f);

            pum.tutorialHelper.Reset();
        }

        IEnumerator TutorialTenHelper()
        {
            pum.tutorialHelper.Reset();

            // Hardcoding
            yield return new WaitForSeconds(1f);

            // Notify
            uim.toastPanel.AddToast(LanguageManager.Instance.GetTranslate("tutorial_10_4"), ToastType.info, 12f);
            yield return new WaitForSeconds(12f);

            pum.tutorialHelper.helper_buff.SetActive(true);
            // Notify
            uim.toastPanel.AddToast(LanguageManager.Instance.GetTranslate("tutorial_10_5"), ToastType.info, 12f);
            yield return new WaitForSeconds(12f);

            pum.tutorialHelper.Reset();
        }

        private void OnApplicationFocus(bool hasFocus)
        {
            if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer)
            {
                if (!hasFocus)
                {
                    if (playSceneState == PlaySceneState.root)
                    {
                        pum.panel_pause.OpenPausePanel();
                        GameManager.Instance.PauseGame();
                    }
                }
            }
        }

        public void TestApplicationReload()
        {
            GameManager.Instance.LoadSplashScene();
        }

        public void LoadLobbyScene()
        {
            // Leaving a finished battle: the lobby opens its result
            CampaignManager.Instance.showCampaignResult = playSceneState == PlaySceneState.stageresult && GameManager.Instance.playType == PlayType.campaign;
            ArenaManager.Instance.showArenaResult = playSceneState == PlaySceneState.stageresult && GameManager.Instance.playType == PlayType.arena;
            uim.sceneTransition.OpenSceneTransition(GameManager.Instance.LoadLobbyScene);
        }
    }
}
