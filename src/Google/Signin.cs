/*
 * Internal contracts for sign-in: an implementation returning future users, a future exposing
 * pending state, status and result, and the status codes.
 */
using System.Runtime.CompilerServices;

namespace Google {
internal interface ISignInImpl {
    Future<GoogleSignInUser> SignIn();
    Future<GoogleSignInUser> SignInSilently();
    void EnableDebugLogging(bool flag);
    void SignOut();
    void Disconnect();
}

/// <summary>
/// SuccessCached is -1 and Success is 0; every other code is positive.
/// </summary>
public enum GoogleSignInStatusCode
{
    SuccessCached = -1,
    Success = 0,
    ApiNotConnected = 1,
    Canceled = 2,
    Interrupted = 3,
    InvalidAccount = 4,
    Timeout = 5,
    DeveloperError = 6,
    InternalError = 7,
    NetworkError = 8,
    Error = 9
}

internal interface FutureAPIImpl<T>
{
    bool Pending { get; }
    GoogleSignInStatusCode Status { get; }
    T Result { get; }
}
}
