/*
 * Talks to the game server for sign-in and player records. Facebook or Google sign-in gives a user
 * id and token that SignIn sends to the server. The server returns a session token, kept in
 * awsToken and sent with every later request, and either a player id, which GetPlayer fetches, or
 * none, which opens the new-player screen. Every call runs through Request, which parses the JSON
 * answer and either logs an error and hides the processing panel or passes the answer on.
 * SetPlayer rebuilds PlayerManager's units, items and styles from that answer, and ShowPlayer also
 * updates the title UI.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Threading.Tasks;
using Facebook.Unity;
using Google;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace EllaLor
{
    // Client of the game's server: sign-in and the player's records.
    public class SyncManager : MonoBehaviour
    {
        public static SyncManager Instance;

        [Header("Dev")]
        public bool isDevMode;
        public bool isHideDevLabel;

        [Header("Login")]
        public LoginType loginType;
        public string awsToken;     // the server's session, given at sign-in

        // The title's UI; null in other scenes.
        MainUIManager mum
        {
            // Looks the MainManager object up by tag on every access, so each use of mum is a
            // fresh scene search.
            get
            {
                GameObject mainManager = GameObject.FindGameObjectWithTag("MainManager");
                return mainManager == null ? null : mainManager.GetComponent<MainManager>().mum;
            }
        }

        private void Awake()
        {
            Instance = this;
            DontDestroyOnLoad(gameObject);
        }

        #region LOGIN SECTION

        public void FBLogin()
        {
            FB.LogInWithReadPermissions(new List<string>() { "public_profile" }, FBLoginCallback);
        }

        void FBLoginCallback(ILoginResult result)
        {
            // A failed or cancelled login only logs and hides the processing panel; nothing is
            // sent to the server.
            if (result.Error != null || !FB.IsLoggedIn)
            {
                Debug.LogError("SyncManager.FBLoginCallback() : " + result.Error);
                HideProcessing();
                return;
            }
            // loginType is set before SignIn because SignIn sends it to the server.
            loginType = LoginType.facebook;
            SignIn(AccessToken.CurrentAccessToken.UserId, AccessToken.CurrentAccessToken.TokenString);
        }

        public void GGLogin()
        {
            // The Google sign-in task starts here; the coroutine polls it each frame until it
            // completes.
            StartCoroutine(GGLoginCo(GoogleSignIn.DefaultInstance.SignIn()));
        }

        IEnumerator GGLoginCo(Task<GoogleSignInUser> signIn)
        {
            yield return new WaitUntil(() => signIn.IsCompleted);
            if (signIn.IsFaulted || signIn.IsCanceled)
            {
                Debug.LogError("SyncManager.GGLoginCo() : " + signIn.Exception);
                HideProcessing();
                yield break;
            }
            loginType = LoginType.google;
            SignIn(signIn.Result.UserId, signIn.Result.IdToken);
        }

        // Signs the account in on the server and fetches its player; an account without one names a new player.
        void SignIn(string userId, string token)
        {
            StartCoroutine(Request("SignIn", new { LoginType = loginType.ToString(), UserId = userId, Token = token }, delegate (JObject answer)
            {
                // The session token is stored before GetPlayer runs, since GetPlayer sends
                // awsToken.
                awsToken = (string)answer["AWSToken"];
                string playerId = (string)answer["PlayerId"];
                if (playerId != null)
                {
                    GetPlayer(playerId);
                    return;
                }
                // No player id means the account has no player yet, so the login screen gives way
                // to the new-player screen.
                mum.wrapper_login.SetActive(false);
                mum.wrapper_newplayer.SetActive(true);
                HideProcessing();
            }));
        }

        #endregion

        #region PLAYER SECTION

        public void PutPlayer(string base64Name)
        {
            StartCoroutine(Request("PutPlayer", new { Name = base64Name, AWSToken = awsToken }, ShowPlayer));
        }

        public void GetPlayer(string playerId)
        {
            StartCoroutine(Request("GetPlayer", new { PlayerId = playerId, AWSToken = awsToken }, ShowPlayer));
        }

        public void EquipItem(string unitId, string haveId)
        {
            // Answered with SetPlayer, not ShowPlayer, so the player's data is refreshed without
            // switching screens.
            StartCoroutine(Request("EquipItem", new ItemEquipRequest(unitId, haveId, awsToken), SetPlayer));
        }

        public void ImportDoonaItem(int min, int max)
        {
            StartCoroutine(Request("ImportDoonaItem", new { Min = min, Max = max, AWSToken = awsToken }, delegate (JObject answer)
            {
                SetPlayer(answer);
                mum.Log("ImportDoonaItem(" + min + ", " + max + ") : " + ((JArray)answer["Imported"]).Count + " items");
            }));
        }

        // Opens a transaction of that type on the server and gives it to the callback.
        public IEnumerator GetTransaction(string transactionType, string message, Action<DDBTransaction> callback)
        {
            // Yielding the Request itself makes the caller's coroutine wait for the answer; if the
            // server returns an error, callback is never called.
            yield return Request("PutTransaction", new { TransactionType = transactionType, Message = message, AWSToken = awsToken }, delegate (JObject answer)
            {
                callback(answer["Transaction"].ToObject<DDBTransaction>());
            });
        }

        // The player the title found or made: the start button, the name, level and currencies.
        void ShowPlayer(JObject answer)
        {
            SetPlayer(answer);
            mum.wrapper_login.SetActive(false);
            mum.wrapper_newplayer.SetActive(false);
            mum.wrapper_existplayer.SetActive(true);
            mum.UpdatePlayerLevelUI(false);
            mum.UpdateCoinUI(0, false);
            mum.UpdateGemUI(0, 0, false);
            HideProcessing();
        }

        // PlayerManager (and the units' styles) from the server's player, units and items.
        void SetPlayer(JObject answer)
        {
            // Replaces the player's data wholesale: the unit, item and style dictionaries are
            // cleared and rebuilt from this answer, so units absent from it are dropped.
            PlayerManager pm = PlayerManager.Instance;
            DDBPlayer player = answer["Player"].ToObject<DDBPlayer>();
            pm.playerData = player;
            pm.coin = player.Coin;
            pm.purpleGem = player.PurpleGem;
            pm.orangeGem = player.OrangeGem;
            pm.stageId = player.LastPlayStage;

            pm.playerUnitDatasDictionary.Clear();
            pm.playerUnitItemsDictionary.Clear();
            RepositoryManager.Instance.playerUnitStyleDictionary.Clear();
            foreach (DDBUnit unit in answer["Units"].ToObject<List<DDBUnit>>())
            {
                // Unit type and grade arrive as names; Enum.Parse throws on a name with no
                // matching member, as DateTime.Parse does on an unreadable date.
                UnitType unitType = (UnitType)Enum.Parse(typeof(UnitType), unit.UnitType);
                UnitModel unitData = new UnitModel(unit.UnitId, unitType, (UnitGrade)Enum.Parse(typeof(UnitGrade), unit.UnitGrade), unit.Name,
                    unit.BaseAttack, unit.BaseEfficiency, unit.BaseDefense, unit.BaseLife, unit.BaseMagicAttack, unit.BaseMagicResist,
                    unit.ReferenceId, unit.Portrait, DateTime.Parse(unit.CreationDateTime));
                unitData.unitMeta = new UnitMeta(unit.UnitId, unit.UnitMeta.Level, unit.UnitMeta.Exp, unit.UnitMeta.Rebirth);
                pm.playerUnitDatasDictionary[unit.UnitId] = unitData;
                // Each unit starts with one null entry per equipment slot, so items can be placed
                // by slot index and empty slots read as null.
                pm.playerUnitItemsDictionary[unit.UnitId] = new List<UnitItem>(new UnitItem[UnitEquipment.numberOfEquipmentSlot]);

                DDBUnitStyle style = unit.UnitStyle;
                // Human and giant units get the full style with cloth colour and hair, mustache
                // and cloth styles; other types get only hair and skin colours.
                RepositoryManager.Instance.playerUnitStyleDictionary[unit.UnitId] = unitType == UnitType.human || unitType == UnitType.giant
                    ? new HumanUnitStyle(unit.UnitId, style.HairColor, style.SkinColor, style.ClothColor, style.HairStyle, style.MustacheStyle, style.ClothStyle)
                    : new UnitStyle(unit.UnitId, style.HairColor, style.SkinColor);
            }

            // a worn item goes to the first free slot of its equipment type
            foreach (DDBItem item in answer["Items"].ToObject<List<DDBItem>>())
            {
                List<UnitItem> unitItems;
                // Items not worn, or worn by a unit not in this answer, are skipped.
                if (item.UnitId == null || !pm.playerUnitItemsDictionary.TryGetValue(item.UnitId, out unitItems))
                {
                    continue;
                }
                EquipmentModel equipmentData = (EquipmentModel)RepositoryManager.Instance.GetItemData(item.ItemId);
                // A slot layout built from an empty list is searched for the first slot of the
                // item's equipment type still empty on this unit; with two items of one type, the
                // first fills the first such slot and the second the next.
                EquipmentSlot slot = PlayerManager.MakeEquipmentSlots(new List<UnitItem>())
                    .Find(s => s.equipmentType == equipmentData.equipmentType && unitItems[s.slotIndex] == null);
                unitItems[slot.slotIndex] = new UnitItem(item.ItemId, item.Level);
            }
            // Called after every unit and item is in place.
            pm.ResetPlayerUnitOp();
        }

        #endregion

        // One call of a server function: the answer comes a frame later; a refusal is logged and ends the wait.
        IEnumerator Request(string function, object request, Action<JObject> onAnswer)
        {
            yield return null;
            JObject answer = JObject.Parse(GameServer.Lambda.Invoke(function, JsonConvert.SerializeObject(request)));
            // On an error onAnswer is skipped, so the caller's follow-up, such as ShowPlayer,
            // never runs.
            if (answer["Error"] != null)
            {
                Debug.LogError("SyncManager." + function + "() : " + answer["Error"]);
                HideProcessing();
                yield break;
            }
            onAnswer(answer);
        }

        void HideProcessing()
        {
            // Outside the title scene mum is null and there is no panel to hide.
            if (mum != null)
            {
                mum.processingOverUI.HideOverUIPanel(false);
            }
        }
    }
}
