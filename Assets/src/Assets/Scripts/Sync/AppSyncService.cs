/*
 * Sends IAM-signed GraphQL POST requests to an AppSync endpoint and hands the decoded reply to a
 * callback. InvokeUserAuth reads temporary credentials and signs the body with IAMV4Signer. It
 * then sends the body through Request and deserializes the JSON reply into a Payload<T>. Request
 * polls a UnityWebRequest until it finishes and turns transport failures into JSON shaped like a
 * Payload, so callers parse success and failure the same way. The nested classes mirror the
 * GraphQL reply and subscription message shapes.
 */
using Amazon.Runtime;
using Newtonsoft.Json;
using RalbeVia;
using Sre.AppSyncLite;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using UnityEngine;
using UnityEngine.Networking;
using System.Threading;
using Assets.Scripts.Communication.Cloud;
using System.Text;
using CalraTo;


namespace Assets.Scripts.Sync
{
    public class AppSyncService
    {
        public const string APPSYNC_URL = "https://appsync-api.example/graphql";

        /// <summary>
        /// Mirrors a GraphQL reply: data holds the typed result and errors holds the server's error
        /// list, either of which may be absent.
        /// </summary>
        public class Payload<T>
        {
            public T data;
            public Error[] errors;
        }

        public class Error
        {
            public string message;
            public string path;
            public Location[] locations;
            //(locations array) containing the line and column number in the documents's source section to identify where the syntax error occurred
        }

        public class Location
        {
            public int line;
            public int column;
            public string sourceName;
        }

        /// <summary>
        /// Shape of a subscription socket message; AppSyncSocketErrorRelay reads the first entry of
        /// payload.errors from it.
        /// </summary>
        public class SubscriptionMessage
        {
            public string id;
            public string type;
            public Payload<object> payload;
        }

        /// <summary>
        /// Callers cannot await this async void method. statusCallback runs only when the reply
        /// parses; a parse failure is only logged, and the callback is never called.
        /// </summary>
        public static async void InvokeUserAuth<T>(string payloadJson, ServiceCredentials credentials, Action<AppSyncService.Payload<T>> statusCallback) 
        {
            string sessionToken = string.Empty;
            try
            {
                sessionToken = credentials.TemporaryCredentials.GetCredentials().Token;
          
                // A null token becomes empty so the header dictionary never holds a null value.
                sessionToken = sessionToken == null ? string.Empty : sessionToken;

            }
            catch (Exception ex2)
            {
                Debug.LogError($"Failed to get token:\nPayload[{payloadJson}]\n{ex2}");
            }

            var headers = new Dictionary<string, string>
            {
                { "X-Amz-Security-Token", sessionToken },
                { "Content-Type", "text/plain; charset=utf-8" }
            };

            // The signer gets the same method, resolved URL and body that Request sends, because
            // the signature covers them. The dictionary it returns replaces the unsigned one.
            headers = IAMV4Signer.ComputeYourWantedAuthorizationHeaders(headers, credentials.TemporaryCredentials.GetCredentials().AccessKey, credentials.TemporaryCredentials.GetCredentials().SecretKey, "POST", CloudEndpoints.Resolve(APPSYNC_URL), payloadJson);

            string responsePayloadJson = await Request(CloudEndpoints.Resolve(APPSYNC_URL), payloadJson, headers);
            try
            {
                // An error reply built by Request also parses here, giving data null and one entry
                // in errors.
                Payload<T> appSyncPayload = JsonConvert.DeserializeObject<Payload<T>>(responsePayloadJson);
                statusCallback.Invoke(appSyncPayload);
            }
            catch (Exception ex)
            {
                Debug.LogError("If the data is null there is a good chance that the issue is IAM Permissions account difference from DEBUG/PROD. Build locally or use Team City Build");
                Debug.LogError($"Failed to parse response: \n{responsePayloadJson}\n{ex}");
            }
        }

        // https://stackoverflow.com/questions/48028145/does-unitywebrequest-respect-cancellation-token-or-what-is-the-proper-implemen
        public static async Task<string> Request(string url, string payloadJson, Dictionary<string, string> authHeaders, CancellationToken? cancellationToken = null)
        {
            using (UnityWebRequest www = new UnityWebRequest(url, "POST"))
            {
                byte[] bodyRaw = Encoding.UTF8.GetBytes(payloadJson);

                www.uploadHandler = new UploadHandlerRaw(bodyRaw);
                www.downloadHandler = new DownloadHandlerBuffer();


                // This is set before the loop, so a Content-Type among authHeaders, such as the
                // one InvokeUserAuth signs, is the one applied last.
                www.SetRequestHeader("Content-Type", "application/json");

                foreach (var header in authHeaders)
                {
                    www.SetRequestHeader(header.Key, header.Value);
                }

                var requestOperation = www.SendWebRequest();
                // Polls every 100 ms instead of awaiting the operation. Cancellation is checked
                // only after each delay, so a cancel can take up to one interval to act, and then
                // it aborts the request and throws.
                while (!requestOperation.isDone)
                {
                    await Task.Delay(100);

                    if (cancellationToken != null)
                    {
                        if (cancellationToken.Value.IsCancellationRequested)
                        {
                            www.Abort();

                            throw new TaskCanceledException("The request was canceled.");
                        }
                    }

                }

                if (www.result == UnityWebRequest.Result.ConnectionError ||
                    www.result == UnityWebRequest.Result.ProtocolError)
                {
                    Debug.Log($"{www.responseCode} ({www.error})");
                    // Builds the same shape as Payload, so a 403 becomes
                    // {"data":null,"errors":[{"message":"[403] ..."}]} and callers take a single
                    // parse path.
                    var vErrors = new
                    {
                        data = (object)null,
                        errors = new[]
                        {
                            new { message = $"[{www.responseCode}] {www.error}" }
                        }
                    };

                    return JsonConvert.SerializeObject(vErrors);
                }
                else
                {
                    return www.downloadHandler.text;
                }
            }
        }
    }
}
