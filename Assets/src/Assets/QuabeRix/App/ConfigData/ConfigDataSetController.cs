/*
 * Loads the web-service API keys in the background. PopulateConfigs starts SetApiKeys and returns
 * at once; SetApiKeys waits 200 ms, fetches JSON through ConfigDataSetFetcher and stores the
 * parsed keys in a static field. GetWebApiKeys returns null until that assignment happens.
 */
using System;
using Assets.QuabeRix.App.ConfigData.Models;
using Newtonsoft.Json;
using UnityEngine;

namespace Assets.QuabeRix.App.ConfigData
{
    public static class ConfigDataSetController
    {
        private static WebServicesApiKeys WebServicesApiKeys;

        public static void PopulateConfigs()
        {
            SetApiKeys();
        }

        /// <summary>
        /// Only the deserialization sits inside the try; the delay and the fetch run outside it.
        /// </summary>
        private static async void SetApiKeys()
        {
            await System.Threading.Tasks.Task.Delay(TimeSpan.FromMilliseconds(200));

            var jsonResponse = await ConfigDataSetFetcher.FetchWebApiKeysFromCloud();
            try
            {
                WebServicesApiKeys = JsonConvert.DeserializeObject<WebServicesApiKeys>(jsonResponse);
            }
            catch
            {
                Debug.Log("Deserialization of api keys failed. You screwed this up.");
            }
        }

        public static WebServicesApiKeys GetWebApiKeys()
        {
            return WebServicesApiKeys;
        }
    }
}
