/*
 * Posts one JSON analytics payload over HTTP. GetRequest builds a POST that carries the
 * credentials in the query string and the JSON as a UTF-8 raw body. FirePayloadWebRequest sends
 * it, disposes the request through using, and only logs the outcome, so a failed send is neither
 * retried nor reported back to the caller.
 */
using System.Threading.Tasks;
using UnityEngine;
using UnityEngine.Networking;

namespace Assets.QuabeRix.Modules.Analytics.AppBehaviour.Firebase.AnalyticsAPI
{
    static class FBAPIPayloadSender
    {
        const string TargetURL = "https://www.google-analytics.com/mp/collect";
        const string DebugURL = "https://www.google-analytics.com/debug/mp/collect";

        const string ApiSecret = "YOUR_API_SECRET";
        const string FirebaseAppId = "YOUR_FIREBASE_APP_ID";

        private static UnityWebRequest GetRequest(string payloadJson)
        {
            UnityWebRequest www = new UnityWebRequest(TargetURL + $"?api_secret={ApiSecret}&firebase_app_id={FirebaseAppId}", "POST");
            www.SetRequestHeader("Content-Type", "application/json");
            byte[] bytes = System.Text.Encoding.UTF8.GetBytes(payloadJson);
            www.uploadHandler = new UploadHandlerRaw(bytes);
            www.downloadHandler = new DownloadHandlerBuffer();
            return www;
        }

        public static async Task FirePayloadWebRequest(string jsonPayload)
        {
            try
            {
                using (UnityWebRequest www = GetRequest(jsonPayload))
                {
                    await www.SendWebRequest();

                    // A send counts as successful only when the transport reports Success and the
                    // status is 200 or 204; any other code, for example 400 or 201, is logged
                    // together with its error text.
                    if (www.result != UnityWebRequest.Result.Success || !(www.responseCode == 200 || www.responseCode == 204))
                    {
                        Debug.Log($"FB API Post Failed. Response: {www.responseCode}, Error: {www.error}");
                    }
                    else
                    {
                        Debug.Log("FB API Post Success " + www.responseCode);
                    }
                }
            }
            catch (TaskCanceledException)
            {
                // Only cancellation is caught here; any other exception propagates into the
                // returned task.
                Debug.Log("This didn't work, dude. Probably because you're stupid");
            }
        }
    }
}
