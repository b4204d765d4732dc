/*
 * Runs the start screen UI. Awake applies optional side padding, sizes the canvas reference
 * resolution to the screen's aspect ratio, wires most buttons to SyncManager, MainManager or
 * GameManager calls, and sets the popup and overlay panels to their closed state. Other code then
 * calls Init to close the scene transition and choose a localized title image, and calls the
 * Update*UI methods to redraw currency and player-level displays from PlayerManager. The login and
 * name-confirm handlers show the processing overlay before handing the request to SyncManager. Log
 * and LogError add colored lines to an on-screen console list, and a small serializable
 * StartupPool class pairs a prefab with a count.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using UnityEngine.Events;
using Consolation;
using UnityEngine.Advertisements;
using System;

namespace EllaLor
{
    public class MainUIManager : MonoBehaviour {
		/// <summary>
		/// Backing field for mm, filled on first read.
		/// </summary>
		MainManager _mm;
		/// <summary>
		/// Searches for the object tagged "MainManager" only while the cached reference is null, so
		/// later reads reuse the component and skip the tag search.
		/// </summary>
		public MainManager mm {
			get {
				if (_mm == null) {
					_mm = GameObject.FindGameObjectWithTag ("MainManager").GetComponent<MainManager> ();
				}
				return _mm;
			}
		}

		public Canvas canvas;

		[Header("Top UI")]
		public Animator animator_topui;

		[Header ("Player Info")]
		public TextMeshProUGUI text_playerlevel;
		public Text text_playername;
		public Slider slider_playerexp;
		public Text text_hello;
		public Image image_arenagrade;
		public TextMeshProUGUI text_tier;
		public TextMeshProUGUI text_arenapoint;

		[Header("ETC")]
		public TextMeshProUGUI text_version;
		public int consoleCounter = 0;
		public Button button_copyright;
			

		[Header ("Resources Info")]
		public Animator animator_currency;
		public Animator animator_currency_overui;
		public TextMeshProUGUI text_coin;
		/// <summary>
		/// Each second label is always written together with its first label, so both show the same
		/// value.
		/// </summary>
		public TextMeshProUGUI text_coin2;
		public TextMeshProUGUI text_purplegem;
		public TextMeshProUGUI text_purplegem2;
		public TextMeshProUGUI text_orangegem;
		public TextMeshProUGUI text_orangegem2;

		[Header("Start")]
		public Text testText1;
		public Text testText2;

		[Header("Scene Transition")]
		public SceneTransition sceneTransition;

		[Header("Sync")]
		public Button button_facebooklogin;
		public Button button_googlelogin;
		public GameObject wrapper_login;
		public GameObject wrapper_newplayer;
		public GameObject wrapper_existplayer;
		public InputField input_playername;
		public Text text_newplayername;
		public Text text_newplayernameplaceholder;
		public Button button_playerconfirm;
		public Button button_start;

		[Header("Change Panel")]
		public ChangePanel panel_change;

		[Header("Client Update Panel")]
		public ClientUpdatePanel panel_clientupdate;

		[Header("Agree Panel")]
		public AgreePanel panel_agree;

		[Header("Test")]
		public Button button_importequipment_101_125;
		public Button button_importequipment_126_150;
		public Button button_importequipment_151_175;
		public Button button_importequipment_176_200;
		public Button button_importmaterial;
		public Button button_importconsumable;
		public Button button_importspecificorder;
		public TMP_InputField input_importorder;
		public Button button_auth;
		public Button button_loadlobby;

		[Header("Toast Panel")]
		public ToastPanel toastPanel;

		[Header("Title")]
		public Image image_title;
		public Sprite sprite_engtitle;
		public Sprite sprite_kortitle;
        public Sprite sprite_jptitle;

		[Header("OverUI")]
		public OverUIPanel resourcesOverUI;
		public OverUIPanel processingOverUI;

		[Header ("Padding")]
		public int padding = 50;
		public RectTransform[] padding_left;
		public RectTransform[] padding_right;



        [Header("Dev Console")]
        public GameObject panel_console;
        public Button button_consoleclosebutton;
        public Transform container_console;
        public TextMeshProUGUI listitem_consolemessage;
        public ScrollRect scrollrect_console;
        public TextMeshProUGUI text_devmode;

        private void Awake()
        {
            // Only the x of anchoredPosition changes; y is copied back unchanged.
            if (GameManager.Instance.GetSidePadding())
            {
                for (int i = 0; i < padding_left.Length; i++)
                {
                    padding_left[i].anchoredPosition = new Vector2(padding, padding_left[i].anchoredPosition.y);
                }
                for (int i = 0; i < padding_right.Length; i++)
                {
                    // Negative, so right-side elements move inward from the right edge by the same
                    // amount.
                    padding_right[i].anchoredPosition = new Vector2(-padding, padding_right[i].anchoredPosition.y);
                }
            }
            SetCanvasResolution();

			// Any character is accepted here; the length rule is enforced later in
			// OnPressPlayerConfirm.
			input_playername.characterValidation = InputField.CharacterValidation.None;
			// Typing resets both name colors to white, clearing the red highlight set by a failed
			// confirm.
			input_playername.onValueChanged.AddListener(delegate (string value) {
				text_newplayername.color = Color.white;
				text_newplayernameplaceholder.color = Color.white;
			});

			sceneTransition.gameObject.SetActive(true);

			// Sets the campaign named by LastPlayCampaign on GameManager before loading the lobby,
			// so the lobby scene finds it already chosen.
			button_start.onClick.AddListener (delegate {
				string lastPlayCampaign = PlayerManager.Instance.playerData.LastPlayCampaign;
				GameManager.Instance.SetCampaign(RepositoryManager.Instance.GetCampaign(lastPlayCampaign));
				mm.LoadLobbyScene();
			});
            
            button_facebooklogin.onClick.AddListener(delegate {
                OnPressFacebookLogin();
            });

            button_googlelogin.onClick.AddListener(delegate {
                OnPressGoogleLogin();
            });

			button_playerconfirm.onClick.AddListener(delegate {
				OnPressPlayerConfirm();
			});


			// Each test button imports a fixed order range through OnPressImportDoonaItem.
			button_importequipment_101_125.onClick.AddListener(delegate {
				OnPressImportDoonaItem(101, 125);
			});
			button_importequipment_126_150.onClick.AddListener(delegate {
				OnPressImportDoonaItem(126, 150);
			});
			button_importequipment_151_175.onClick.AddListener(delegate {
				OnPressImportDoonaItem(151, 175);
			});
			button_importequipment_176_200.onClick.AddListener(delegate {
				OnPressImportDoonaItem(176, 200);
			});
			button_importmaterial.onClick.AddListener(delegate {
				OnPressImportDoonaItem(1, 25);
			});
			button_importconsumable.onClick.AddListener(delegate {
				OnPressImportDoonaItem(301, 325);
			});
			button_importspecificorder.onClick.AddListener(delegate {
				int order;
				// Non-numeric input does nothing; input "130" imports order 130 alone, since min
				// and max are equal.
				if (!int.TryParse(input_importorder.text, out order)) return;
				OnPressImportDoonaItem(order, order);
			});

			// Each panel is activated and then closed through its own method, so it starts hidden
			// by its close logic whatever active state the scene saved.
			panel_change.gameObject.SetActive(true);
			panel_change.CloseChangePanel();
			panel_clientupdate.gameObject.SetActive(true);
			panel_clientupdate.CloseClientUpdatePanel();
			panel_agree.gameObject.SetActive(true);
			panel_agree.CloseAgreePanel();

			resourcesOverUI.gameObject.SetActive(true);
			resourcesOverUI.Reset ();
			processingOverUI.gameObject.SetActive (true);
			processingOverUI.Reset ();

			text_version.text = "Doona:Rebirth Version "+Application.version;

			// The dev label and console panel appear only in dev mode when the label is not
			// hidden.
			if(SyncManager.Instance.isDevMode && !SyncManager.Instance.isHideDevLabel){
				text_devmode.gameObject.SetActive (true);
				panel_console.SetActive (true);
			}
			
			button_consoleclosebutton.onClick.AddListener (delegate {
				panel_console.SetActive (false);		
			});

			// On taps 5, 10, 15 and so on, this logs the screen size and toggles the Console
			// component on the MainManager object.
			button_copyright.onClick.AddListener (delegate {
				consoleCounter++;
				if(consoleCounter%5==0){
					Debug.Log("Screen.width: "+Screen.width);
					Debug.Log("Screen.height: "+Screen.height);
					Consolation.Console console = mm.GetComponent<Consolation.Console>();
					console.Toggle();
				}
			});
        }

		/// <summary>
		/// Only logs the Unity Ads show result; no case grants anything.
		/// </summary>
		void GetCoinWithAdCallBack(ShowResult result){
			switch (result) {
			case ShowResult.Finished:				
				Debug.Log ("ad finished");
				break;
			case ShowResult.Skipped:
				Debug.Log ("skipped");
				break;
			case ShowResult.Failed:
				Debug.Log ("failed");
				break;
			}
		}

		/// <summary>
		/// Closes the scene transition, then picks the title sprite from the saved language,
		/// falling back to the English sprite for any other language.
		/// </summary>
		public void Init(){
			sceneTransition.CloseSceneTransition();
			LanguageType languageType = LanguageManager.Instance.GetLanguageTypeFromPref();
			if (languageType == LanguageType.english) {
				image_title.sprite = sprite_engtitle;
			} else if (languageType == LanguageType.korean) {
				image_title.sprite = sprite_kortitle;
			} else if (languageType == LanguageType.japanese) {
				image_title.sprite = sprite_jptitle;
			} else {
				image_title.sprite = sprite_engtitle;
			}
		}

        /// <summary>
        /// Keeps the reference height at 640 and scales the width by the screen's aspect ratio,
        /// clamped to 1136..1386. At 1920x1080, 640*1.777 gives 1137. At 2560x1080 it gives 1517,
        /// clamped to 1386. At 1024x768 it gives 853, raised to 1136.
        /// </summary>
        private void SetCanvasResolution()
        {
            // These lines go to the on-screen console list through Log, not only to the Unity log.
            Log("MainUIManager.SetCanvasResolution()");
            Log(Screen.currentResolution.height.ToString());
            Log(Screen.currentResolution.width.ToString());


            int targetCanvasX;
            int targetCanvasY = 640;
            targetCanvasX = (int)(640.0f * ((float)Screen.currentResolution.width / (float)Screen.currentResolution.height));
            targetCanvasX = Mathf.Clamp(targetCanvasX, 1136, 1386);
            Debug.Log("targetCanvasX, targetCanvasY : ");
            Debug.Log("(" + targetCanvasX.ToString() + ", " + targetCanvasY.ToString() + ")");

            // Requires a CanvasScaler on the same object as canvas.
            canvas.GetComponent<CanvasScaler>().referenceResolution = new Vector2(targetCanvasX, targetCanvasY);
        }


		/// <summary>
		/// Shows PlayerManager's coin total with group separators, for example 1234567 as
		/// "1,234,567" under a comma culture. delta only picks the animation direction, and a zero
		/// delta plays the "down" trigger.
		/// </summary>
		public void UpdateCoinUI(int delta, bool withAnimation){
			text_coin.text = text_coin2.text = string.Format("{0:n0}", PlayerManager.Instance.coin);
			if (withAnimation) {
				animator_currency.SetTrigger (delta > 0 ? "coin_up" : "coin_down");
				animator_currency_overui.SetTrigger (delta > 0 ? "coin_up" : "coin_down");
			}
		}

		/// <summary>
		/// When both deltas are nonzero, the shared gem trigger follows purple's sign. When only
		/// one is nonzero, that gem's own trigger plays. When both are zero, nothing plays even
		/// with animation on.
		/// </summary>
		public void UpdateGemUI(int deltaPurple, int deltaOrange, bool withAnimation){
			text_purplegem.text = text_purplegem2.text = string.Format("{0:n0}", PlayerManager.Instance.purpleGem);
			text_orangegem.text = text_orangegem2.text = string.Format("{0:n0}", PlayerManager.Instance.orangeGem);
			if (withAnimation) {
				if (deltaPurple != 0 && deltaOrange != 0) {
					animator_currency.SetTrigger (deltaPurple > 0 ? "gem_up" : "gem_down");
					animator_currency_overui.SetTrigger (deltaPurple > 0 ? "gem_up" : "gem_down");
				} else if (deltaPurple != 0) {
					animator_currency.SetTrigger (deltaPurple > 0 ? "purplegem_up" : "purplegem_down");
					animator_currency_overui.SetTrigger (deltaPurple > 0 ? "purplegem_up" : "purplegem_down");
				} else if (deltaOrange != 0) {
					animator_currency.SetTrigger (deltaOrange > 0 ? "orangegem_up" : "orangegem_down");
					animator_currency_overui.SetTrigger (deltaOrange > 0 ? "orangegem_up" : "orangegem_down");
				}
			}
		}

		public void UpdatePlayerLevelUI(bool withAnimation){
			text_playerlevel.text = PlayerManager.Instance.playerData.Level.ToString ();
			text_playername.text = PlayerManager.Instance.playerData.Name;
			text_hello.text = string.Format (LanguageManager.Instance.GetTranslate ("ui_hello"), PlayerManager.Instance.playerData.Name);

			// A null ArenaGrade falls back to arena_a. Otherwise the string is parsed by enum
			// name, and an unknown name makes Enum.Parse throw ArgumentException.
			ArenaGrade arenaGrade = ArenaGrade.arena_a;
			if (PlayerManager.Instance.playerData.ArenaGrade != null) {
				arenaGrade = (ArenaGrade)Enum.Parse(typeof(ArenaGrade), PlayerManager.Instance.playerData.ArenaGrade);
			}
			ArenaModel arena = RepositoryManager.Instance.GetArena(arenaGrade); 
			image_arenagrade.sprite = SpriteManager.Instance.GetSprite(arena.icon);
			text_tier.text = arena.tier.ToString();
			text_arenapoint.text = PlayerManager.Instance.playerData.ArenaPoint.ToString();

			// At or above max level, this returns before touching the experience bar, so the
			// slider keeps its previous values.
			if (PlayerManager.Instance.playerData.Level >= RepositoryManager.playerMaxLevel) {
				return;
			}

			PlayerUpgrade currentPlayerUpgrade = RepositoryManager.Instance.GetPlayerUpgrade(PlayerManager.Instance.playerData.Level);
			PlayerUpgrade nextPlayerUpgrade = RepositoryManager.Instance.GetPlayerUpgrade(PlayerManager.Instance.playerData.Level+1);

			// The bar shows progress within the current level. With a current threshold of 100, a
			// next threshold of 250 and Exp 160, maxValue is 150 and value is 60.
			slider_playerexp.maxValue = nextPlayerUpgrade.exp-currentPlayerUpgrade.exp;
			slider_playerexp.value = PlayerManager.Instance.playerData.Exp-currentPlayerUpgrade.exp;
        }                

        /// <summary>
        /// Shows the processing overlay. SyncManager.FBLogin is called only if the Facebook SDK
        /// reports initialized; otherwise an error is logged instead.
        /// </summary>
        public void OnPressFacebookLogin() {
			processingOverUI.ShowOverUIPanel (true);
            if (!Facebook.Unity.FB.IsInitialized)
            {
                Debug.LogError("Facebool SDK in not initialized. fix the logic");
            }
            else
            {
                SyncManager.Instance.FBLogin();
            }
        }

        public void OnPressGoogleLogin() {
			processingOverUI.ShowOverUIPanel (true);
			SyncManager.Instance.GGLogin ();
        }

		/// <summary>
		/// An empty name turns the placeholder red. A length outside 2..12 (counted in UTF-16
		/// chars) turns the entered text red. Both cases toast and stop. A valid name is UTF-8
		/// encoded and then Base64 encoded before PutPlayer, so "Abc" is sent as "QWJj".
		/// </summary>
		public void OnPressPlayerConfirm()
		{
			if (input_playername.text.Equals(string.Empty))
			{
				Debug.Log("insert player name");
				toastPanel.AddToast(LanguageManager.Instance.GetTranslate("ui_enterplayername"), ToastType.danger, 3);
				text_newplayernameplaceholder.color = Color.red;
				return;
			}

			if (input_playername.text.Length < 2 || input_playername.text.Length > 12)
			{
				Debug.Log("player name is too short or long");
				toastPanel.AddToast(LanguageManager.Instance.GetTranslate("ui_playernameinvalid"), ToastType.danger, 3);
				text_newplayername.color = Color.red;
				return;
			}
			processingOverUI.ShowOverUIPanel(true);
			byte[] bytes = System.Text.Encoding.UTF8.GetBytes(input_playername.text);
			string base64Encoded = System.Convert.ToBase64String(bytes);
			SyncManager.Instance.PutPlayer(base64Encoded);
		}

		/// <summary>
		/// Shows the processing overlay and asks SyncManager for the player with the fixed
		/// identifier below.
		/// </summary>
		public void OnPressGetPlayer()
		{
			processingOverUI.ShowOverUIPanel (true);
			SyncManager.Instance.GetPlayer ("da19cdb0-de7a-11e7-babd-bdf1f31e955b");
		}

		public void OnPressGetFormation()
		{
		}

		public void OnPressGetUnitList()
		{
		}

		public void OnPressGetItemList()
		{
		}

		/// <summary>
		/// Calls SyncManager.EquipItem with fixed arguments and no processing overlay.
		/// </summary>
		public void OnPressEquipItem()
		{
			Debug.Log("MainUIManager.OnPressEquipItem()");
			SyncManager.Instance.EquipItem ("6b5c1a40-dff1-11e7-b224-75aa8a6c0788", "have_1");
		}



		/// <summary>
		/// Passes both bounds to SyncManager unchanged; the buttons in Awake supply ranges such as
		/// 101..125 or a single order.
		/// </summary>
		public void OnPressImportDoonaItem(int min, int max)
		{
			SyncManager.Instance.ImportDoonaItem (min, max);
		}

		public void OnPressAuthTest(string message)
		{
		}

		public void OnPressGetTransaction()
		{
		}

		public void SetTestText(string message){
			testText1.text = message;
		}

		public void SetTestText2(string message){
			testText2.text = message;
		}

        /// <summary>
        /// Log writes white lines and LogError writes red lines, both through AddConsoleMessage.
        /// </summary>
        public void Log(string message)
        {
            AddConsoleMessage(message, Color.white);
        }
        public void LogError(string message)
        {
            AddConsoleMessage(message, Color.red);
        }
        /// <summary>
        /// Clones the message template and fills it with the message and color. It then parents the
        /// clone under the console container and scrolls to the bottom, where 0 is the lowest
        /// position.
        /// </summary>
        public void AddConsoleMessage(string message, Color color)
        {
            TextMeshProUGUI newMessage = Instantiate(listitem_consolemessage);
            newMessage.text = message;
            newMessage.color = color;
            // SetParent keeps world position by default, so scale and local position are reset
            // afterwards to lay the item out inside the container.
            newMessage.transform.SetParent(container_console);
            newMessage.transform.localScale = Vector3.one;
            newMessage.transform.localPosition = Vector2.zero;
            scrollrect_console.verticalNormalizedPosition = 0.0f;
        }
	}
}

/// <summary>
/// Pairs a prefab with a size. Being serializable lets Unity show and edit instances of it in the
/// inspector.
/// </summary>
[System.Serializable]
public class StartupPool
{
	public int size;
	public GameObject prefab;

	public StartupPool(GameObject _prefab, int _size)
	{
		prefab = _prefab;
		size = _size;
	}
}
