/*
 * Sends the dives chosen in the selection state to a remote migration service and tells the user
 * whether it worked. ExportSelectedToDiveTordefen returns without any alert when nothing is
 * selected or the account lacks a username or identity id. Otherwise it packs the email, cloud id
 * and dive ids into a MigrateDivesObject, which SendSelectedToDiverService posts as JSON with auth
 * and device headers. Only a 200 reply counts as success for the alert.
 */
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;
using Assets.Scripts.UI.ViewState;
using Castle.Core.Internal;
using MaterialUI;
using Newtonsoft.Json;
using RalbeVia;
using I2.Loc;

namespace Assets.Scripts.FileFormats.Export
{
    internal static class DiveTordefenExport
    {
        /// <summary>
        /// Sent on every request in the auth-token header.
        /// </summary>
        private const string ClientToServerToken = "YOUR_CLIENT_TO_SERVER_TOKEN";
        private const string MigrateApi = "https://migrate-api.example/MigrateDiveSelection";

        public static async void ExportSelectedToDiveTordefen(SelectionState selectionState, UserAccount userAccount)
        {
            if (selectionState.SelectedDives.Count == 0) return;

            // Both the username and the identity id are needed, since they become the Email and
            // CloudId fields of the request.
            if (userAccount == null || userAccount.Username.IsNullOrEmpty() || userAccount.IdentityId.IsNullOrEmpty()) return;

            var divesObject = new MigrateDivesObject
            {
                Email = userAccount.Username,
                CloudId = userAccount.IdentityId,
                DiveIds = selectionState.SelectedDives
            };
            var deviceId = Settings.DeviceUniqueIdentifier;

            var success = await SendSelectedToDiverService(divesObject, deviceId, userAccount.Config.AuthWebToken);
            DialogManager.ShowAlert("", null, ScriptLocalization.common.ok, success ? ScriptLocalization.file.export_complete : ScriptLocalization.file.export_unsuccessful, MaterialIconHelper.GetIcon(MaterialIconEnum.FILE_UPLOAD));
        }

        private static async Task<bool> SendSelectedToDiverService(MigrateDivesObject migrateDivesObject, string deviceId, string jwt)
        {
            var client = new HttpClient();
            using (var request = new HttpRequestMessage(HttpMethod.Post, MigrateApi))
            {
                var json = JsonConvert.SerializeObject(migrateDivesObject);

                request.Headers.Add("Accept", "application/json");
                request.Headers.Add("auth-token", ClientToServerToken);
                request.Headers.Add("Tordefen-Jwt", jwt);
                request.Headers.Add("Tordefen-Device-Id", deviceId);
                request.Headers.Add("InvocationType", "Event");

                request.Content = new StringContent(json);

                var result = await client.SendAsync(request);
                // Any status other than 200, including other 2xx codes, is reported as
                // unsuccessful.
                return result.StatusCode == System.Net.HttpStatusCode.OK;
            }
        }
    }

    /// <summary>
    /// Shape of the JSON body; the property names become the JSON keys.
    /// </summary>
    internal class MigrateDivesObject
    {
        public string Email { get; set; }
        public string CloudId { get; set; }
        public List<string> DiveIds { get; set; } = new List<string>();
    }
}
