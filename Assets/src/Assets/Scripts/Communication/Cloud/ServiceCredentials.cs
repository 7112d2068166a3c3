/*
 * Groups a user name, an identity id, a token and a set of temporary AWS STS credentials in one
 * object.
 */
using Amazon.SecurityToken.Model;
using Assets.Scripts.Communication.Cloud.ModuleControllers;

namespace Assets.Scripts.Communication.Cloud
{
    public class ServiceCredentials
    {
        public string UserName;
        public string IdentityId;
        public string Token;
        public Credentials TemporaryCredentials;
    }
}
