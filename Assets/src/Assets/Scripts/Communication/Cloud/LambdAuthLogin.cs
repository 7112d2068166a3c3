/*
 * Posts JSON over one shared HttpClient, either to the sign-in service at AUTH_URL with the action
 * added to the path, or to cloud functions whose URL comes from CloudEndpoints.Lambda. Sign-in
 * calls report to success and failure callbacks. Login answers are parsed into LoginResponse, and
 * the static session hooks are raised before the caller's own callback. Function calls go through
 * PostAsync, which never throws. It turns HTTP errors and exceptions into a LambdaResult with
 * succeeded false, and the async and callback forms both build on it.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using Amazon.SecurityToken.Model;
using Assets.Scripts.Communication.Cloud.JSON;
using Assets.Scripts.Sync.SyncV3;
using Newtonsoft.Json;
using Sre.AppSyncLite;

namespace Assets.Scripts.Communication.Cloud
{
    /// <summary>
    /// Calls the sign-in service (register, verification, recovery, login with password or
    /// token) and the cloud's functions (lambdas), signed with the user's temporary credentials.
    /// Callbacks run where the call was made (the awaits resume on the caller's context).
    /// </summary>
    public class LambdAuthLogin
    {
        /// <summary>
        /// These are static hooks shared by every login. The app can set them once to react to lost
        /// contact or to a session refresh.
        /// </summary>
        public static Action<LoginResponse> LoginOnlineTimeoutCallback;
        public static Action<LoginResponse> OnSessionRefreshFailed;
        public static Action<LoginResponse> OnSessionRefreshSuccess;

        public const string REGION = "ca-central-1";
        /// <summary>
        /// All requests share this client and its 30-second timeout. A timeout surfaces as an
        /// exception that the callers catch and report as a failure.
        /// </summary>
        private static readonly HttpClient Client = new HttpClient { Timeout = TimeSpan.FromSeconds(30) };

        public static void InvokeRegister(string email, string password, Action<string> onSuccess, Action<string> onFailure)
        {
            InvokeAuth("register", new { email, password }, onSuccess, onFailure);
        }

        public static void InvokeSendVerification(string email, Action<string> onSuccess, Action<string> onFailure)
        {
            InvokeAuth("sendverification", new { email }, onSuccess, onFailure);
        }

        public static void InvokeRecover(string email, Action<string> onSuccess, Action<string> onFailure)
        {
            InvokeAuth("recover", new { email }, onSuccess, onFailure);
        }

        public static void InvokeLoginWithPassword(string email, string password, string deviceId, Action<string, Credentials, string> onSuccess, Action<LoginResponse> onFailure)
        {
            InvokeLogin("login", new { email, password, deviceId }, onSuccess, onFailure, false);
        }

        /// <summary>
        /// A token login refreshes the session, so OnSessionRefreshSuccess or OnSessionRefreshFailed
        /// is raised with its answer as well.
        /// </summary>
        public static void InvokeLoginWithToken(string email, string token, string deviceId, Action<string, Credentials, string> onSuccess, Action<LoginResponse> onFailure)
        {
            // true marks this login as a refresh, which raises the session hooks.
            InvokeLogin("token", new { email, token, deviceId }, onSuccess, onFailure, true);
        }

        private static void InvokeLogin(string action, object body, Action<string, Credentials, string> onSuccess, Action<LoginResponse> onFailure, bool isRefresh)
        {
            // Any answer with an HTTP success status lands here. Whether the login worked is
            // decided by the parsed success flag.
            InvokeAuth(action, body, json =>
            {
                LoginResponse response;
                try
                {
                    response = JsonConvert.DeserializeObject<LoginResponse>(json);
                }
                catch (Exception ex)
                {
                    // An unreadable answer becomes failureCode 5 with the parse message.
                    response = new LoginResponse { failureCode = 5, reason = ex.Message };
                }
                if (response == null || !response.success)
                {
                    // A null answer also becomes failureCode 5, so onFailure never receives null.
                    response = response ?? new LoginResponse { failureCode = 5, reason = "empty answer" };
                    if (isRefresh) OnSessionRefreshFailed?.Invoke(response);
                    onFailure?.Invoke(response);
                    return;
                }
                // The refresh hook runs before the caller's onSuccess, so shared session state is
                // updated first.
                if (isRefresh) OnSessionRefreshSuccess?.Invoke(response);
                onSuccess?.Invoke(response.token, response.TemporaryCredentials, response.identityId);
            }, reason =>
            {
                // This branch handles both an unreachable server and a non-success HTTP status.
                // Both get SERVER_CANNOT_BE_CONTACTED_ERROR_CODE and raise
                // LoginOnlineTimeoutCallback.
                var response = new LoginResponse { failureCode = LoginResponse.SERVER_CANNOT_BE_CONTACTED_ERROR_CODE, reason = reason };
                LoginOnlineTimeoutCallback?.Invoke(response);
                if (isRefresh) OnSessionRefreshFailed?.Invoke(response);
                onFailure?.Invoke(response);
            });
        }

        private static async void InvokeAuth(string action, object body, Action<string> onSuccess, Action<string> onFailure)
        {
            string json;
            try
            {
                var content = new StringContent(JsonConvert.SerializeObject(body), Encoding.UTF8, "application/json");
                // The awaits have no ConfigureAwait(false), so the callbacks run on the caller's
                // context.
                var answer = await Client.PostAsync(CloudEndpoints.Resolve(CloudEndpoints.AUTH_URL) + "/" + action, content);
                json = await answer.Content.ReadAsStringAsync();
                if (!answer.IsSuccessStatusCode)
                {
                    // The failure text carries the HTTP code and body, for example "[400] {...}".
                    onFailure?.Invoke($"[{(int)answer.StatusCode}] {json}");
                    return;
                }
            }
            catch (Exception ex)
            {
                onFailure?.Invoke(ex.Message);
                return;
            }
            // onSuccess runs outside the try, so an exception thrown by it is not reported through
            // onFailure.
            onSuccess?.Invoke(json);
        }

        /// <summary>
        /// Runs a cloud function as the signed-in user; the request is signed with the temporary
        /// credentials. A failed call gives succeeded false and the reason in FailureMessage.
        /// </summary>
        public static async Task<LambdaResult> InvokeLambdaAsync(string accountName, string functionName, string payload, Credentials credentials, string token)
        {
            var url = CloudEndpoints.Lambda(functionName);
            var headers = new Dictionary<string, string>
            {
                { "Content-Type", "application/json" },
                { "X-Amz-Security-Token", credentials?.SessionToken ?? string.Empty },
            };
            if (credentials != null)
            {
                // The signer returns a new header set computed from the access key, the secret,
                // the method, the URL and the payload. It replaces the dictionary above.
                headers = IAMV4Signer.ComputeYourWantedAuthorizationHeaders(headers, credentials.AccessKeyId, credentials.SecretAccessKey, "POST", url, payload);
            }
            // ConfigureAwait(false) lets the continuation run off the caller's context. The
            // awaiting methods that have no ConfigureAwait resume on their own context.
            return await PostAsync(url, payload, headers).ConfigureAwait(false);
        }

        public static async void InvokeLambda(string userName, string functionName, Credentials credentials, string token, string payload, Action<string> onSuccess, Action<string> onFailure)
        {
            var result = await InvokeLambdaAsync(userName, functionName, payload, credentials, token);
            // onSuccess gets the raw response text. onFailure gets the message, which holds the
            // HTTP code and body, or the exception text.
            if (result.succeeded) onSuccess?.Invoke(result.responseObject);
            else onFailure?.Invoke(result.FailureMessage);
        }

        /// <summary>
        /// Runs a cloud function that needs no sign-in; a failure gives the HTTP code (-1 when the
        /// server was not reached) and the reason.
        /// </summary>
        public static async void InvokeLambdaUnAuth(string functionName, string payload, Action<string> onSuccess, Action<int, string> onFailure)
        {
            var url = CloudEndpoints.Lambda(functionName);
            var result = await PostAsync(url, payload, new Dictionary<string, string> { { "Content-Type", "application/json" } });
            if (result.succeeded) onSuccess?.Invoke(result.responseObject);
            else onFailure?.Invoke(-1, result.FailureMessage);
        }

        private static async Task<LambdaResult> PostAsync(string url, string payload, Dictionary<string, string> headers)
        {
            try
            {
                var request = new HttpRequestMessage(HttpMethod.Post, url);
                request.Content = new StringContent(payload ?? string.Empty, Encoding.UTF8, "application/json");
                foreach (var header in headers)
                {
                    // Content-Type is a content header and StringContent already sets it, so it is
                    // skipped among the request headers.
                    if (header.Key.Equals("Content-Type", StringComparison.OrdinalIgnoreCase)) continue;
                    request.Headers.TryAddWithoutValidation(header.Key, header.Value);
                }
                var answer = await Client.SendAsync(request).ConfigureAwait(false);
                var text = await answer.Content.ReadAsStringAsync().ConfigureAwait(false);
                // A non-success status keeps the body in the message, for example "[403] {...}".
                return answer.IsSuccessStatusCode
                    ? new LambdaResult { succeeded = true, responseObject = text }
                    : new LambdaResult { succeeded = false, FailureMessage = $"[{(int)answer.StatusCode}] {text}" };
            }
            catch (Exception ex)
            {
                // Any exception, including a timeout, becomes a failed result, so callers never
                // see this call throw.
                return new LambdaResult { succeeded = false, FailureMessage = ex.Message };
            }
        }
    }
}
