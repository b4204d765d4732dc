using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Threading.Tasks;
using Facebook.Unity;
using Google;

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

        private void Awake()
        {
            if (Instance != null && Instance != this) { Destroy(gameObject); return; }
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
            if (result.Error != null || !FB.IsLoggedIn)
            {
                Debug.LogError("SyncManager.FBLoginCallback() : " + result.Error);
                return;
            }
            loginType = LoginType.facebook;
            SignIn(AccessToken.CurrentAccessToken.UserId, AccessToken.CurrentAccessToken.TokenString);
        }

        public void GGLogin()
        {
            StartCoroutine(GGLoginCo(GoogleSignIn.DefaultInstance.SignIn()));
        }

        IEnumerator GGLoginCo(Task<GoogleSignInUser> signIn)
        {
            yield return new WaitUntil(() => signIn.IsCompleted);
            if (signIn.IsFaulted || signIn.IsCanceled)
            {
                Debug.LogError("SyncManager.GGLoginCo() : " + signIn.Exception);
                yield break;
            }
            loginType = LoginType.google;
            SignIn(signIn.Result.UserId, signIn.Result.IdToken);
        }

        // Signs the account in on the server and fetches its player.
        void SignIn(string userId, string token)
        {
            throw new NotImplementedException("issue 5");
        }

        #endregion

        #region PLAYER SECTION

        public void PutPlayer(string base64Name)
        {
            throw new NotImplementedException("issue 5");
        }

        public void GetPlayer(string playerId)
        {
            throw new NotImplementedException("issue 5");
        }

        public void EquipItem(string unitId, string haveId)
        {
            throw new NotImplementedException("issue 5");
        }

        public void ImportDoonaItem(int min, int max)
        {
            throw new NotImplementedException("issue 5");
        }

        public IEnumerator GetTransaction(string transactionType, string message, Action<DDBTransaction> callback)
        {
            throw new NotImplementedException("issue 5");
        }

        #endregion
    }
}
