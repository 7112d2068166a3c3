using System;
using System.Net.Http;
using System.Threading.Tasks;
using Assets.Scripts.Communication.Cloud;
using I2.Loc;
using MaterialUI;
using Newtonsoft.Json;
using UnityEngine;

namespace QuabeRix.App.CloudUpdate
{
    /// <summary>
    /// Asks the update server for the newest desktop release and offers its installer when it is
    /// newer than this build. The server is the cloud's (SWC_CLOUD_URL, as the other cloud addresses).
    /// </summary>
    public class CloudUpdateManager : MonoBehaviour
    {
        /// <summary>
        /// The check at startup speaks up only when there is a newer release.
        /// </summary>
        public async void InitCheck()
        {
            await CheckAsync(false);
        }

        public async void CheckForUpdate()
        {
            await CheckAsync(true);
        }

        private async Task CheckAsync(bool reportUpToDate)
        {
            CloudAppUpdateInformation info;
            try
            {
                using (var client = new HttpClient { Timeout = TimeSpan.FromSeconds(10) })
                {
                    var json = await client.GetStringAsync(CloudEndpoints.Resolve(CloudEndpoints.UPDATE_URL));
                    info = JsonConvert.DeserializeObject<CloudAppUpdateInformation>(json);
                }
            }
            catch (Exception e)
            {
                Debug.LogWarning("CloudUpdateManager: update check failed: " + e.Message);
                if (reportUpToDate) DialogManager.ShowAlert(e.Message, null, ScriptLocalization.common.ok, ScriptLocalization.common.error, null);
                return;
            }

            if (info?.Version != null && Version.TryParse(Application.version, out var current) && info.Version > current)
            {
                Debug.Log("CloudUpdateManager: update available " + info);
                DialogManager.ShowAlert(info.Description ?? info.Version.ToString(),
                    () => { if (info.InstallerPath != null) Application.OpenURL(info.InstallerPath.ToString()); },
                    ScriptLocalization.common.ok, info.Version.ToString(), null);
            }
            else if (reportUpToDate)
            {
                DialogManager.ShowAlert(Application.version, null, ScriptLocalization.common.ok, ScriptLocalization.common.ok, null);
            }
        }
    }
}
