// Stand-in for the Google sign-in plugin for Unity (google-signin-unity): written from the game's calls, not Google's code; signs in a local account.
// src/Google/Signin.cs keeps the plugin's ISignInImpl, GoogleSignInStatusCode and FutureAPIImpl<T> in the game.
using System;
using System.Threading.Tasks;

namespace Google
{
    // Named by ISignInImpl in src/Google/Signin.cs.
    public class Future<T>
    {
    }

    public class GoogleSignInUser
    {
        public string UserId { get; internal set; }
        public string IdToken { get; internal set; }
    }

    public class GoogleSignIn
    {
        private static GoogleSignIn theInstance;

        public static GoogleSignIn DefaultInstance
        {
            get
            {
                if (theInstance == null)
                {
                    theInstance = new GoogleSignIn();
                }
                return theInstance;
            }
        }

        // The local account: the machine's user name is the user id, the token is made here.
        public Task<GoogleSignInUser> SignIn()
        {
            GoogleSignInUser user = new GoogleSignInUser();
            user.UserId = "google-" + Environment.UserName;
            user.IdToken = Guid.NewGuid().ToString("N");
            return Task.FromResult(user);
        }
    }
}
