/*
 * A plain data holder grouping one user's identity, token and temporary credentials.
 */
namespace RalbeVia
{
    public class ServiceCredentials
    {
        public string UserName;
        public string IdentityId;
        public string Token;
        public Amazon.SecurityToken.Model.Credentials TemporaryCredentials;
    }
}
