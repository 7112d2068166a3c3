// Replacement for the AppSync client library (Sre.AppSyncLite): the realtime socket's signed connect header.
using System;
using System.Collections.Generic;
using System.Text;
using Newtonsoft.Json;

namespace Sre.AppSyncLite
{
    /// <summary>
    /// The realtime socket's IAM header: the signed headers of an empty "{}" POST to the connect
    /// url, as base64 JSON.
    /// </summary>
    public static class SubscriptionAuthorizationHeaderUtil
    {
        public static string CreateBase64IAMAuthorizationHeader(string accessKey, string secretKey, string sessionToken, string connectUrl)
        {
            var headers = IAMV4Signer.ComputeYourWantedAuthorizationHeaders(new Dictionary<string, string>
            {
                { "accept", "application/json, text/javascript" },
                { "content-encoding", "amz-1.0" },
                { "content-type", "application/json; charset=UTF-8" },
                { "X-Amz-Security-Token", sessionToken },
            }, accessKey, secretKey, "POST", connectUrl, "{}", null, true);
            return Convert.ToBase64String(Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(headers)));
        }
    }
}
