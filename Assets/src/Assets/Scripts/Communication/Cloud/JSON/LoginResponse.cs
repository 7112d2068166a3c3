using Amazon.SecurityToken.Model;

namespace Assets.Scripts.Communication.Cloud.JSON
{
    /// <summary>
    /// Answer of the sign-in service. failureCode: -1 server not reached, 1 no such user, 2 wrong
    /// password, 3 token no longer valid, 4 account awaits verification.
    /// </summary>
    public class LoginResponse
    {
        public const int SERVER_CANNOT_BE_CONTACTED_ERROR_CODE = -1;

        public bool success;
        public int failureCode;
        public string reason;
        public string token;
        public string identityId;
        public Credentials TemporaryCredentials;
    }
}
