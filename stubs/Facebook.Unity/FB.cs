// Stand-in for Facebook.Unity (Facebook SDK for Unity): written from the game's calls, not Facebook's code; logs in a local account.
using System;
using System.Collections.Generic;

namespace Facebook.Unity
{
    public delegate void InitDelegate();

    public delegate void FacebookDelegate<T>(T result) where T : IResult;

    public interface IResult
    {
        string Error { get; }
    }

    public interface ILoginResult : IResult
    {
    }

    internal class LoginResult : ILoginResult
    {
        public string Error { get; set; }
    }

    public class AccessToken
    {
        public static AccessToken CurrentAccessToken { get; internal set; }

        public string TokenString { get; private set; }
        public string UserId { get; private set; }

        internal AccessToken(string tokenString, string userId)
        {
            TokenString = tokenString;
            UserId = userId;
        }
    }

    public sealed class FB
    {
        public static bool IsInitialized { get; private set; }

        public static bool IsLoggedIn
        {
            get { return AccessToken.CurrentAccessToken != null; }
        }

        public static void Init(InitDelegate onInitComplete = null)
        {
            // This stub finishes initialization at once and runs onInitComplete inside the call,
            // whereas the Facebook SDK initializes asynchronously and calls it back later.
            IsInitialized = true;
            if (onInitComplete != null)
            {
                onInitComplete();
            }
        }

        // The local account: the machine's user name is the user id, the token is made here.
        public static void LogInWithReadPermissions(IEnumerable<string> permissions = null, FacebookDelegate<ILoginResult> callback = null)
        {
            if (!IsInitialized)
            {
                throw new InvalidOperationException("Facebook object is not yet loaded.  Did you call FB.Init()?");
            }
            AccessToken.CurrentAccessToken = new AccessToken(Guid.NewGuid().ToString("N"), "fb-" + Environment.UserName);
            if (callback != null)
            {
                callback(new LoginResult());
            }
        }
    }
}
