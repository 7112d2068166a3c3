// Stand-in for the sign-in service: register, verification, recovery, login with password or token; issues temporary credentials.
using System;
using System.Linq;
using System.Text.RegularExpressions;
using Newtonsoft.Json.Linq;

namespace CloudServer
{
    public class AuthStandIn
    {
        public const int NO_SUCH_USER = 1, WRONG_PASSWORD = 2, TOKEN_NOT_VALID = 3, NOT_VERIFIED = 4;
        private readonly CloudStore _store;

        public AuthStandIn(CloudStore store)
        {
            _store = store;
        }

        public JObject Handle(string action, JObject request)
        {
            lock (_store.Lock)
            {
                var email = ((string)request["email"] ?? "").Trim().ToLowerInvariant();
                _store.State.Users.TryGetValue(email, out var user);
                JObject answer;
                switch (action)
                {
                    case "register":
                        if (user != null)
                            return Fail("created", 1, "user already exists");
                        _store.State.Users[email] = new CloudUser { Email = email, Password = (string)request["password"], IdentityId = "ca-central-1:" + Guid.NewGuid(), VerificationsSent = 1 };
                        answer = JObject.FromObject(new { created = true, failureCode = 0, reason = "" });
                        break;
                    case "sendverification":
                        if (user == null)
                            return Fail("sent", 1, "user does not exist");
                        // The stand-in sends no mail: a verification sent counts as followed.
                        user.VerificationsSent++;
                        user.Verified = true;
                        answer = JObject.FromObject(new { sent = true, failureCode = 0, reason = "" });
                        break;
                    case "recover":
                        if (user == null)
                            return Fail("sent", 1, "user does not exist");
                        user.RecoveriesSent++;
                        answer = JObject.FromObject(new { sent = true, failureCode = 0, reason = "" });
                        break;
                    case "login":
                        if (user == null) return Fail("success", NO_SUCH_USER, "user does not exist");
                        if (user.Password != (string)request["password"]) return Fail("success", WRONG_PASSWORD, "incorrect password");
                        if (!user.Verified) return Fail("success", NOT_VERIFIED, "account not verified");
                        // One token for the user's devices: a sign-in on one keeps the others' token sign-in working.
                        user.Token = user.Token ?? Guid.NewGuid().ToString("N");
                        answer = Session(user);
                        break;
                    case "token":
                        if (user == null) return Fail("success", NO_SUCH_USER, "user does not exist");
                        if (string.IsNullOrEmpty(user.Token) || user.Token != (string)request["token"]) return Fail("success", TOKEN_NOT_VALID, "token not valid");
                        answer = Session(user);
                        break;
                    default:
                        throw new ArgumentException("unknown sign-in action " + action);
                }
                _store.Save();
                return answer;
            }
        }

        private JObject Session(CloudUser user)
        {
            var accessKey = "AKIA" + Guid.NewGuid().ToString("N").Substring(0, 16).ToUpperInvariant();
            _store.State.AccessKeys[accessKey] = user.IdentityId;
            return JObject.FromObject(new
            {
                success = true,
                failureCode = 0,
                reason = "",
                token = user.Token,
                identityId = user.IdentityId,
                TemporaryCredentials = new
                {
                    AccessKeyId = accessKey,
                    SecretAccessKey = Guid.NewGuid().ToString("N"),
                    SessionToken = Guid.NewGuid().ToString("N"),
                    Expiration = DateTime.UtcNow.AddHours(1),
                },
            });
        }

        private static JObject Fail(string flag, int code, string reason)
        {
            return new JObject { [flag] = false, ["failureCode"] = code, ["reason"] = reason };
        }

        /// <summary>
        /// The identity whose temporary access key signed the request.
        /// </summary>
        public string IdentityOf(string authorization)
        {
            // Only the access key id in the header's Credential part is looked up, and a key
            // recorded by Session keeps mapping to its identity with no check of the signature or
            // of the credentials' Expiration. A Signature Version 4 service instead verifies the
            // request's signature with the secret key and rejects expired temporary credentials.
            var match = Regex.Match(authorization ?? "", "Credential=([^/]+)/");
            lock (_store.Lock)
            {
                if (match.Success && _store.State.AccessKeys.TryGetValue(match.Groups[1].Value, out var identity))
                {
                    return identity;
                }
            }
            return null;
        }
    }
}
