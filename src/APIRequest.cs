using System;

namespace EllaLor
{
    /// <summary>
    /// Base of the server requests without a token field of their own (SetFormationRequest, UnsetFormationRequest).
    /// </summary>
    [Serializable]
    public class APIRequest
    {
    }
}
