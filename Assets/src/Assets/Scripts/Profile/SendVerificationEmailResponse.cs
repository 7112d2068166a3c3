namespace Assets.Scripts.Profile
{
    /// <summary>
    /// Result of a request to send the verification email again.
    /// </summary>
    public class SendVerificationEmailResponse
    {
        public bool sent;
        public int failureCode;
        public string reason;
    }
}
