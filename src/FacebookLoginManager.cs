/*
 * Handles Facebook sign-in for a Unity scene and switches between the logged-in and logged-out UI
 * panels. Awake starts SDK initialisation if needed and calls ShowUI, and InitCallback calls
 * ShowUI again once the SDK is ready. After a successful login, the access token and user id go to
 * a SyncClient on the same GameObject. ShowUI then requests the profile picture and first name,
 * and their callbacks fill image_picture and text_name. Share, Invite and Challenge open SDK
 * dialogs and only log their outcomes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using TMPro;

using Facebook.Unity;
using Amazon.Lambda;
using Amazon.Lambda.Model;
using Amazon.Runtime;
using Amazon;
using Amazon.CognitoIdentity;

using Newtonsoft.Json;

public class FacebookLoginManager : MonoBehaviour
{
    public GameObject wrapper_notloggedin;
    public GameObject wrapper_loggedin;

    public Image image_picture;
    public TextMeshProUGUI text_name;
    /// <summary>
    /// Set true only by a successful login callback and false on a failed login or LogOut; ShowUI
    /// reads FB.IsLoggedIn instead of this flag.
    /// </summary>
    public bool isLoggedIn;

    void Awake()
    {
        
        if (!FB.IsInitialized)
        {
            FB.Init(InitCallback);
        }
        // Called right away as well as from InitCallback, so the panels are set whether or not
        // Init is still pending.
        ShowUI();

    }

    void InitCallback()
    {
        UnityEngine.Debug.Log("FB has been initialized");
        ShowUI();
    }
    public void Login()
    {

        // When the user is already logged in, no dialog opens and no callback runs, so SyncClient
        // is not notified again from here.
        if (!FB.IsLoggedIn)
        {
            var permission = new List<string>() { "user_friends" };
            FB.LogInWithReadPermissions(permission, LoginCallback);
        }
    }

    void LoginCallback(ILoginResult result)
    {
        if (result.Error == null && !result.Cancelled)
        {
            UnityEngine.Debug.Log("FB has logged in.");
            isLoggedIn = true;
            // Needs a SyncClient component on this GameObject; if there is none, GetComponent
            // returns null and this call throws.
            GetComponent<SyncClient>().FBHasLoggedIn(AccessToken.CurrentAccessToken.TokenString, AccessToken.CurrentAccessToken.UserId);
            ShowUI();
        }
        else
        {
            UnityEngine.Debug.Log("Error during login :" + result.Error);
            isLoggedIn = false;
        }
       
    }

    void ShowUI()
    {
        if (FB.IsLoggedIn)
        {
            wrapper_loggedin.SetActive(true);
            wrapper_notloggedin.SetActive(false);
            // Both Graph requests go out on every logged-in call, so each ShowUI fetches the
            // picture and name again.
            FB.API("me/picture?width=100&height=100", HttpMethod.GET, PictureCallBack);
            FB.API("me?fields=first_name", HttpMethod.GET, NameCallback);
        }
        else
        {
            wrapper_loggedin.SetActive(false);
            wrapper_notloggedin.SetActive(true);
        }
    }

    void PictureCallBack(IGraphResult result)
    {
        if (result.Error != null || result.Texture == null) return;
        Texture2D texture = result.Texture;
        // The rect is fixed at 100x100 to match the requested picture size, so a smaller returned
        // texture would not fit it.
        image_picture.sprite = Sprite.Create(texture, new Rect(0, 0, 100, 100), new Vector2(0.5f, 0.5f));
    }

    void NameCallback(IGraphResult result)
    {
        UnityEngine.Debug.Log(result.RawResult);
        IDictionary<string, object> responseObjects = result.ResultDictionary;
        if (responseObjects == null || !responseObjects.ContainsKey("first_name")) return;
        // The cast assumes the parsed first_name value is a string.
        text_name.text = (string)responseObjects["first_name"];
    }

    public void LogOut()
    {
        isLoggedIn = false;
        // The following ShowUI shows the not-logged-in panel once FB.IsLoggedIn reports false.
        FB.LogOut();
        ShowUI();
    }
    public void Share()
    {
        FB.ShareLink(new Uri("http://game.example"), "this is title", "this is desc");
    }
    static string appLink = "https://fb.me/YOUR_APP_LINK_ID";
    public void Invite()
    {
        FB.Mobile.AppInvite(new Uri(appLink), new Uri("https://lh3.googleusercontent.com/UPHgh5tTjPhMlfbM7uqt9ECAFi-E8m2qtZ32SKv36_GT4Jl2BoD7YgDDAWRoNJOh=w300-rw"), InviteCallback);
    }

    public void Challenge()
    {
        var message = "custom message";
        var options = new List<object>() { "app_users" };

        FB.AppRequest(
            message,
            null,
            options,
            null,
            null,
            "data",
            "title",
            ChallengeCallback);
    }

    void FriendCallback(IGraphResult result)
    {
        UnityEngine.Debug.Log(result.RawResult);
        IDictionary<string, object> responseObjects = result.ResultDictionary;
        if (responseObjects == null || !responseObjects.ContainsKey("data")) return;
        // Each entry in data is cast to a dictionary and must hold name and id keys, or the
        // indexer throws KeyNotFoundException.
        List<object> data_response = (List<object>)responseObjects["data"];
        foreach(object item in data_response)
        {
            Dictionary<string, object> item_dict = (Dictionary<string, object>)item;
            UnityEngine.Debug.Log(item_dict["name"].ToString() + ":" + item_dict["id"].ToString());
        }
        
    }

    void InviteCallback(IAppInviteResult result)
    {
        // Cancelled is checked first, so a cancelled invite is logged as cancelled even if an
        // error is also set.
        if (result.Cancelled)
        {
            UnityEngine.Debug.Log("invite canclled");
            
        }
        else if (!string.IsNullOrEmpty(result.Error))
        {
            UnityEngine.Debug.Log("Error in invite:" + result.Error);
        }
        else
        {
            UnityEngine.Debug.Log("Invite was successful:" + result.RawResult);
        }
    }

    void ChallengeCallback(IAppRequestResult result)
    {
        // Same order as the invite callback: cancellation wins over an error message.
        if (result.Cancelled)
        {
            UnityEngine.Debug.Log("challenge canclled");
        }
        else if (!string.IsNullOrEmpty(result.Error))
        {
            UnityEngine.Debug.Log("Error in challenge:" + result.Error);
        }
        else
        {
            UnityEngine.Debug.Log("challenge was successful:" + result.RawResult);
        }
    }

    void AppLinkCallback(IAppLinkResult result)
    {
        // A null or empty error string both count as success.
        if (String.IsNullOrEmpty(result.Error))
        {
            UnityEngine.Debug.Log("AppLink done:" + result.RawResult);
        }else
        {
            UnityEngine.Debug.Log("AppLink error:" + result.Error);
        }
    }
    
}
