/*
 * Sets up and runs the lobby scene. On Start it marks the scene as the lobby, builds the
 * decorative stage, places the current deck's units and ten NPCs on marker nodes, and applies the
 * saved camera settings. If the arena or campaign flagged a pending result, it reopens that result
 * panel. Escape presses go through OnPressBackButton, which closes whichever panel lobbySceneState
 * names; at root it needs a second press within three seconds to quit. Sibling managers are found
 * by tag, or on this GameObject, the first time each property is read, and then cached.
 */
using UnityEngine;
using UnityEngine.UI;

using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Concurrent;
using Newtonsoft.Json;

namespace EllaLor
{
	public class LobbyManager : MonoBehaviour
	{
		private StageManager _sm;
		/// <summary>
		/// The lookup runs only while the cache reads as null, so normally once. Unity's overloaded
		/// == also reports a destroyed component as null, which triggers a fresh search. If no
		/// object carries the tag, the GetComponent call throws.
		/// </summary>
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

		private UIManager _uim;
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

		private LobbyUIManager _lum;
		public LobbyUIManager lum
		{
			get
			{
				if (_lum == null)
				{
					_lum = GameObject.FindGameObjectWithTag("LobbyUIManager").GetComponent<LobbyUIManager>();
				}
				return _lum;
			}
		}

		private UnitManager _um;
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
		
		private CameraController _cc;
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

		private ObjectPool _op;
		/// <summary>
		/// Unlike the tag-based properties, op and tm are looked up on this same GameObject.
		/// </summary>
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

		private TutorialManager _tm;
		public TutorialManager tm
		{
			get
			{
				if (_tm == null)
				{
					_tm = gameObject.GetComponent<TutorialManager>();
				}
				return _tm;
			}
		}

		#region STAGE / SP / AUTO SPELL / AUTO SPAWN / FOLLOW CAMERA / USE FLAG SECTION

		[Header("Background")]
		public Renderer backgroundRenderer;

		public Light sun;

		[Header("SP")]
		public int maxSp;
		public int startSp;
		public int currentSp;
		private Coroutine spGenerator;

		public bool isAutoSpellOn;
		public bool isAutoSpawn;
		public bool isFollowCamera;
		public bool isUseFlag;
		public bool isLoadingStage;
		[Header("Reward Transaction")]
		public DDBTransaction rewardTransaction;

		public IEnumerator StageClearHelper(float delay)
		{
			yield return new WaitForSeconds(delay);
		}

		public IEnumerator StageDefeatHelper(float delay)
		{
			yield return new WaitForSeconds(delay);
		}

		#endregion

		#region UNITY FUNCTION SECTION

		void Awake()
		{
			
		}

		void Start()
		{
            // 화면이 꺼지는 타임 설정 (0보다 작은 값을 설정할 경우 계속 화면이 켜진 상태로 유지)
            Screen.sleepTimeout = SleepTimeout.NeverSleep;
            // The scene status and lobby state are set before Init so the panels initialised there
            // see the lobby at its root state.
            GameManager.Instance.sceneStatus = SceneStatus.lobby;
            lobbySceneState = LobbySceneState.root;
            Init();
            // Tutorial setup runs only after Init has built the stage, spawned units and
            // configured the camera.
            tm.Init();

            // Check Arena Result
            if (ArenaManager.Instance.showArenaResult)
            {
                // The flag is cleared before the panels open, so the result is shown once per
                // return to the lobby.
                ArenaManager.Instance.showArenaResult = false;
                lum.panel_arena.OpenArenaPanel();
                lum.panel_arena.panel_arenaresult.OpenArenaResultPanel();
            }

            // Check Campaign Result
            if (CampaignManager.Instance.showCampaignResult)
            {
                CampaignManager.Instance.showCampaignResult = false;
                lum.panel_campaign.OpenCampaignPanel();
                lum.panel_campaign.panel_campaignresult.OpenCampaignResultPanel();
            }
        }

		/// <summary>
		/// The order matters: InitUnitMarker reads sm.currentRoomData, which LoadStage fills
		/// through sm.MakeStage, and MakeLobbyUnit indexes the marker lists that InitUnitMarker
		/// just rebuilt.
		/// </summary>
		public void Init()
		{
			lum.Init();
			uim.Init();
			um.Init();
			LoadStage(2);
			InitUnitMarker();
			MakeLobbyUnit();
			cc.SetCameraSize(GameManager.Instance.GetCameraZoom());
			cc.SetCameraProjection(GameManager.Instance.IsCameraOrthographic());
		}

		void Update()
		{
			// GetKeyDown is true only on the frame the key goes down, so holding Escape closes one
			// panel, not one per frame. Unity maps the Android back button to Escape.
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

		#region BACK BUTTON SECTION

		/// <summary>
		/// Each lobbySceneState value maps to exactly one close call; a state missing from this
		/// chain makes the back press a no-op apart from the log line.
		/// </summary>
		void OnPressBackButton()
		{
            Debug.Log("PlayManager.OnPressBackButton() : " + lobbySceneState.ToString());
            // Close Panel
            if (lobbySceneState == LobbySceneState.root)
			{
				// Two-press exit: the first press sets isWaitExit, shows a 3 s toast and schedules
				// the reset. A second press within those 3 s quits; after 3 s the window closes
				// and the next press starts over.
				if (isWaitExit)
				{
					Debug.Log("Quit Application");
					Application.Quit();
				}
				else
				{
					isWaitExit = true;
					uim.toastPanel.AddToast(LanguageManager.Instance.GetTranslate("ui_backtoquit"), ToastType.info, 3f);
					// Invoke finds the method by its name string, so renaming
					// OnPressBackButtonHelper breaks the reset without a compile error.
					Invoke("OnPressBackButtonHelper", 3f);
				}
			}
			else if (lobbySceneState == LobbySceneState.craft)
			{
				// Closing the top-level craft, hire and shop panels also calls
				// HideOverUIPanel(false) on the resources overlay.
				lum.panel_craft.CloseCraftPanel();
				lum.resourcesOverUI.HideOverUIPanel(false);
			}
			else if (lobbySceneState == LobbySceneState.craft_result)
			{
				lum.panel_craft.CloseResultPanel();
			}
			else if (lobbySceneState == LobbySceneState.hire)
			{
				lum.panel_hire.CloseHirePanel();
				lum.resourcesOverUI.HideOverUIPanel(false);
			}
			else if (lobbySceneState == LobbySceneState.itemupgrade)
			{
				lum.panel_unitinfo.panel_upgradeitem.CloseUpgradeItemPanel();
			}
			else if (lobbySceneState == LobbySceneState.useitemresult)
			{
				lum.panel_unitinfo.panel_useitemresult.CloseUseItemResultPanel();
			}
			else if (lobbySceneState == LobbySceneState.player)
			{
				lum.panel_player.ClosePlayerPanel();
			}
			else if (lobbySceneState == LobbySceneState.setting)
			{
				lum.panel_setting.CloseSettingPanel();
			}
			else if (lobbySceneState == LobbySceneState.setting_contact)
			{
				lum.panel_setting.SetContactPanelActive(false);
			}
			else if (lobbySceneState == LobbySceneState.setting_credit)
			{
				lum.panel_setting.SetCreditPanelActive(false);
			}
			else if (lobbySceneState == LobbySceneState.setting_language)
			{
				lum.panel_setting.SetLanguagePanelActive(false);
			}
			else if (lobbySceneState == LobbySceneState.setting_camera)
			{
				lum.panel_setting.SetCameraPanelActive(false);
			}
			else if (lobbySceneState == LobbySceneState.shop)
			{
				lum.panel_shop.CloseShopPanel();
				lum.resourcesOverUI.HideOverUIPanel(false);
			}
			else if (lobbySceneState == LobbySceneState.shop_buyresult)
			{
				lum.panel_shop.CloseBuyResultPanel();
			}
			else if (lobbySceneState == LobbySceneState.shop_packageresult)
			{
				lum.panel_shop.panel_packageresult.ClosePackageResultPanel();
			}
			else if (lobbySceneState == LobbySceneState.stageinfo)
			{
				lum.panel_stageinfo.CloseStageInfo();
			}
			else if (lobbySceneState == LobbySceneState.unitinfo)
			{
				lum.panel_unitinfo.CloseUnitInfoPanel();
			}
			else if (lobbySceneState == LobbySceneState.unitupgrade)
			{
				lum.panel_unitinfo.panel_upgradeunit.CloseUpgradeUnitPanel();
			}
			else if (lobbySceneState == LobbySceneState.salvageresult)
			{
				lum.panel_unitinfo.CloseSalvageResultPanel();
			}
			else if (lobbySceneState == LobbySceneState.chest)
			{
				lum.panel_chest.CloseChestPanel();
			}
			else if (lobbySceneState == LobbySceneState.chest_info)
			{
				lum.panel_chest.panel_rewardchestinfo.CloseRewardChestInfoPanel();
			}
			else if (lobbySceneState == LobbySceneState.chest_rewardresult)
			{
				lum.panel_chest.panel_chestresult.CloseChestResultPanel();
			}
			else if (lobbySceneState == LobbySceneState.arena)
			{
				lum.panel_arena.CloseArenaPanel();
			}
			else if (lobbySceneState == LobbySceneState.arena_player)
			{
				lum.panel_arena.panel_arenaplayer.CloseArenaPlayerPanel();
            }
            else if (lobbySceneState == LobbySceneState.arena_result)
            {
                lum.panel_arena.panel_arenaresult.CloseArenaResultPanel();
            }
            else if (lobbySceneState == LobbySceneState.chest_rest)
			{
				lum.panel_chest.panel_rest.CloseRestPanel();
			}
			else if (lobbySceneState == LobbySceneState.campaign)
			{
				lum.panel_campaign.CloseCampaignPanel();
			}
			else if (lobbySceneState == LobbySceneState.campaign_result)
			{
				lum.panel_campaign.panel_campaignresult.CloseCampaignResultPanel();
			}
			else if (lobbySceneState == LobbySceneState.message)
			{
				lum.panel_message.CloseMessagePanel();
			}
			else if (lobbySceneState == LobbySceneState.inbox)
			{
				lum.panel_inbox.CloseInboxPanel();
			}
			else if (lobbySceneState == LobbySceneState.inbox_giftresult)
			{
				lum.panel_inbox.panel_inboxresult.CloseChestResultPanel();
			}
			else if (lobbySceneState == LobbySceneState.buff)
			{
				lum.panel_buff.CloseBuffPanel();
			}
		}

		/// <summary>
		/// Set by the first root-level back press and cleared by OnPressBackButtonHelper 3 s later.
		/// </summary>
		bool isWaitExit = false;
		void OnPressBackButtonHelper()
		{
			isWaitExit = false;
		}

		#endregion

		#region TOUCH & DRAG FUNCTION SECTION
		
		#endregion

		#region BACKGROUND FUNCTION SECTION

		public void SetBackgroundColor(Color color)
		{
			// Change Material color
			backgroundRenderer.material.color = color;
		}

		#endregion

		#region SUN LIGHT FUNCTION SECTION

		public void SetSunRotation(float intensity, Quaternion sunRotation)
		{
			sun.intensity = intensity;
			sun.transform.rotation = sunRotation;
		}

		#endregion

		#region LOAD STAGE SECTION

		public void LoadStage(int stageId)
		{
			// The decoration stage is built from its repository data and a randomly chosen room of
			// its room sets, so the lobby layout can differ between loads.
			StageModel sd = RepositoryManager.Instance.GetDecorationStageData(stageId);
			int rid = sd.GetRandomRoomIdFromRoomSets();
			sm.MakeStage(sd, StageType.decoration, stageId, rid, false);
			// The theme stored on the stage supplies the sky colour, sun intensity and sun
			// rotation; it is kept in stageThemeInfo.
			stageThemeInfo = RepositoryManager.Instance.GetThemeInfo(sd.theme);
			SetBackgroundColor(stageThemeInfo.skyColor);
			SetSunRotation(stageThemeInfo.intensity, stageThemeInfo.sunRotation);
			// Rendering and the lobby UI use sm.currentRoomData, read after MakeStage has run for
			// this stage.
			sm.ProcessRoomRender(sd, sm.currentRoomData);
			lum.LoadStage(sd, sm.currentRoomData);
		}

		[Header("Load Stage Counter")]
		public int loadStageCounter;

		#endregion

		#region PLAYER UNIT SECTION

		/// <summary>
		/// Entry i of playerUnitMapNodeObjectPropertyList is the marker for deck slot i; entry i of
		/// npcMapNodeObjectPropertyList is the marker for NPC i.
		/// </summary>
		public List<MapNodeObjectPropertySet> playerUnitMapNodeObjectPropertyList = new List<MapNodeObjectPropertySet>();
		public List<MapNodeObjectPropertySet> npcMapNodeObjectPropertyList = new List<MapNodeObjectPropertySet>();
		public List<UnitThinker> playerUnit = new List<UnitThinker>();
		public List<Coroutine> playerUnitMessage = new List<Coroutine>();
		public List<UnitThinker> npc = new List<UnitThinker>();

		public void InitUnitMarker()
		{
			// The lists are cleared first so repeated calls don't append a second set of markers.
			playerUnitMapNodeObjectPropertyList.Clear();
			npcMapNodeObjectPropertyList.Clear();
			// Markers are found by name, unitposition_0..unitposition_7 and
			// npcposition_0..npcposition_9, giving fixed counts of 8 and 10.
			for (int i=0; i<8; ++i)
			{
				MapNodeObjectPropertySet mapNodeObjectPropertySet = sm.currentRoomData.GetMapNodeObjectPropertySet("unitposition_" + i);
				playerUnitMapNodeObjectPropertyList.Add(mapNodeObjectPropertySet);
			}
			for (int i=0; i<10; ++i)
			{
				MapNodeObjectPropertySet mapNodeObjectPropertySet = sm.currentRoomData.GetMapNodeObjectPropertySet("npcposition_" + i);
				npcMapNodeObjectPropertyList.Add(mapNodeObjectPropertySet);
			}
		}

		public void MakeLobbyUnit()
		{
			// Units from a previous call are returned to the pool and their message coroutines
			// stopped before the lists are cleared, so calling this again rebuilds the lobby
			// without leftover units or speech clouds.
			foreach(var item in playerUnit)
			{
				ObjectPool.Recycle(item.gameObject);
			}
			foreach(var item in playerUnitMessage)
			{
				if (item != null)
					StopCoroutine(item);
			}
			foreach(var item in npc)
			{
				ObjectPool.Recycle(item.gameObject);
			}
			playerUnit.Clear();
			playerUnitMessage.Clear();
			npc.Clear();
			List<Formation> deck = RepositoryManager.Instance.GetDeck(GameManager.Instance.GetDeckIndex());
			// Slot i is placed on marker i, so the deck may have at most 8 slots; a ninth would
			// index past playerUnitMapNodeObjectPropertyList and throw.
			for(int i=0; i<deck.Count; ++i)
			{
				Formation frmt = RepositoryManager.Instance.GetFormationFromSlotIndex(GameManager.Instance.GetDeckIndex(), i);
				// An empty or null unitId leaves that slot's marker vacant.
				if (frmt.unitId != null && !frmt.unitId.Equals(String.Empty))
				{
					UnitModel ud = RepositoryManager.Instance.GetPlayerUnitDataFromUnitId(frmt.unitId);
					// Only human, skeleton, goblin and giant units are seated; other types are
					// skipped with no unit and no message coroutine.
					if (ud.unitType != UnitType.human 
					&& ud.unitType != UnitType.skeleton
					&& ud.unitType != UnitType.goblin
					&& ud.unitType != UnitType.giant)
						continue;
					// The first argument is true for deck units and false for the NPCs below.
					UnitThinker unitThinker = um.TrySpawnPlayerUnit(true, ud, playerUnitMapNodeObjectPropertyList[i].mapNode, playerUnitMapNodeObjectPropertyList[i].op.direction);
					unitThinker.unitHealth.SetAnimationTrigger("sit", false, 1f);
					// A random animator speed between 0.8 and 1.2 keeps the seated units from
					// animating in lockstep.
					unitThinker.unitHealth.animator.speed = UnityEngine.Random.Range(0.8f, 1.2f);
					unitThinker.unitHealth.healthUI.SetLifeSliderActive(false);
					// The capacity display is hidden only for deck units; NPCs hide just the life
					// slider.
					unitThinker.unitHealth.healthUI.SetCapacityActive(false);
					// playerUnitMessage and playerUnit grow together, so entry i of each belongs
					// to the same unit.
					playerUnitMessage.Add(MakeLobbyUnitMessage(unitThinker));
					playerUnit.Add(unitThinker);
				}
			}
			List<UnitModel> npcList = new List<UnitModel>();
			for (int i=0; i<10; ++i)
			{
				// NPC i uses stage unit "npc_i" and marker npcposition_i, for i from 0 to 9.
				UnitModel ud = RepositoryManager.Instance.GetStageUnit("npc_" + i);
				npcList.Add(ud);
				UnitThinker unitThinker = um.TrySpawnPlayerUnit(false, ud, npcMapNodeObjectPropertyList[i].mapNode, npcMapNodeObjectPropertyList[i].op.direction);
				unitThinker.unitHealth.SetAnimationTrigger("sit", false, 1f);
				unitThinker.unitHealth.animator.speed = UnityEngine.Random.Range(0.8f, 1.2f);
				unitThinker.unitHealth.healthUI.SetLifeSliderActive(false);
				npc.Add(unitThinker);
			}
		}

		private Coroutine MakeLobbyUnitMessage(UnitThinker unitThinker)
		{
			return StartCoroutine(LobbyUnitMessage(unitThinker));
		}

		/// <summary>
		/// Each unit first waits 0–20 s so clouds don't appear together. Then it loops: a message
		/// shows for messageTime, truncated to whole seconds, followed by a wait of messageTime +
		/// 20 s. For example, 12.7 shows the cloud for 12 s, and the next one comes 32.7 s later.
		/// </summary>
		private IEnumerator LobbyUnitMessage(UnitThinker unitThinker)
		{
			yield return new WaitForSeconds(UnityEngine.Random.Range(0f, 20f));
			while (true)
            {
				float messageTime = UnityEngine.Random.Range(10f, 15f);
                unitThinker.unitHealth.healthUI.SetMessageCloudActive(
					true,
					LanguageManager.Instance.GetTranslate("msg_lobby"),
					(int) messageTime);
                yield return new WaitForSeconds(messageTime + 20f);
            }
		}

		#endregion

		private void PutRewardTransactionHelper(DDBTransaction transaction)
		{
			rewardTransaction = transaction;
		}

		#region INIT SECTION
		private void InitSp(int playerLevel)
		{
			// Each level above 1 adds 10 max SP and 2 starting SP. For example, level 3 gives
			// maxSp 40 and startSp 14, and the player starts at startSp.
			maxSp = 20 + (playerLevel - 1) * 10;
			startSp = 10 + (playerLevel - 1) * 2;
			currentSp = startSp;
		}

		#endregion

		#region SP FUNCTION SECTION
                
		public void AddSp(int value)
        {
            // The clamp keeps SP in 0..maxSp for negative values too; with maxSp 40 and currentSp
            // 39, AddSp(5) gives 40.
            currentSp = Mathf.Clamp(currentSp + value, 0, maxSp);
        }

        private IEnumerator SpAutoFillCo(int playerLevel, bool spBoost)
        {
            float fillTick = 0.02586207f;

            // The delay shrinks linearly from 1 s at level 1: at level 30 it is 1 − 29 ×
            // 0.02586207 ≈ 0.25 s, and 0.125 s with spBoost. From level 40 it reaches zero or
            // below, and each wait then ends on the next frame.
            float spFillDelay = 1f - (playerLevel - 1) * fillTick;

            if (spBoost)
            {
                spFillDelay = spFillDelay / 2;
            }

            while (true)
            {
                // SP rises by one point per delay for as long as the coroutine runs, and the SP UI
                // is refreshed after every point.
                yield return new WaitForSeconds(spFillDelay);
                AddSp(1);
                uim.UpdateSpUI(maxSp, currentSp);
            }
        }

		#endregion

		#region APPLICATION ADS

		void OnApplicationFocus(bool hasFocus)
        {
            if ((Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer) && hasFocus == false)
            {
                if (lobbySceneState == LobbySceneState.root)
                {
                }
                else
                {
                }
            }
        }

		#endregion

		/// <summary>
		/// The back button logic reads this state; Start resets it to root.
		/// </summary>
		[Header("Lobby State")]
		public LobbySceneState lobbySceneState;

		#endregion

		#region TEST / DEBUG FUNCTION SECTION

		public void TestApplicationReload()
		{
			GameManager.Instance.LoadSplashScene();
		}
		
		#endregion

		#region SCENE SECTION

		[Header("Player Level Up")]
		public bool isLevelUp;

		[Header("Stage Record")]
		public bool isClearGift;

		[Header("Skip Tutorial")]
		public bool isSkipTutorial;

		[Header("Theme")]
		public ThemeInfo stageThemeInfo;

		#endregion

		#region TEST PLAYER DATA HELPER SECTION


		#endregion

		public void LoadLobbyScene()
		{
			// The scene load is handed over as a callback, so it runs when the transition calls it
			// rather than right away.
			uim.sceneTransition.OpenSceneTransition(GameManager.Instance.LoadLobbyScene);
		}

		public void LoadPlayScene()
		{
			uim.sceneTransition.OpenSceneTransition(GameManager.Instance.LoadPlayScene);
		}
    }
}
