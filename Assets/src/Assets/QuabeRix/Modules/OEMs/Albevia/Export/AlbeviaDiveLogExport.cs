/*
 * Uploads dive logs to a web endpoint as JSON, with one POST per dive. Init subscribes to the
 * local cache so each newly added dive is sent in the background, and the two public Send methods
 * gather either the selected dives or the dives not yet sent. Each path builds two index-aligned
 * lists, one of dives and one of their raw samples, and passes them to SendPayloadToAlbevia. That
 * method checks the token and account type, starts one coroutine per dive, and uses shared fields
 * to count completions and choose a dialog. The active user's config keeps the highest dive number
 * per computer to record what has been sent.
 */
using Assets.Scripts.Persistence.LocalCache;
using Assets.Scripts.UI.ViewState;
using System.Collections;
using DiveLogModels;
using System.Linq;
using Assets.QuabeRix.Modules.OEMs.Albevia.User;
using RalbeVia;
using UnityEngine.Networking;
using Newtonsoft.Json;
using MaterialUI;
using Assets.QuabeRix.Modules.OEMs.Albevia.Export.Payload;
using I2.Loc;
using System.Collections.Generic;
using Castle.Core.Internal;
using UnityEngine;
using CoreParserUtilities;
using ExtendedCoreParserUtilities;

namespace Assets.QuabeRix.Modules.OEMs.Albevia.Export
{
    internal class AlbeviaDiveLogExport : MonoBehaviour
    {
        private ILocalCache _localCache;
        private SelectionState _selectionState;
        private UserAccounts _userProfiles;

        private const string _albeviaDiveLogImportURLTEST = "https://diveavelo-test.appspot.com/diveLogs";
        private const string _webTokenTEST = "TOKEN.NOT.INITIALIZED";
        private const string _albeviaDiveLogImportURL = "https://diveavelo.appspot.com/diveLogs";
        private const string _webToken = "TOKEN.NOT.INITIALIZED";

        /// <summary>
        /// Please-wait dialog from the last notifying send; it is hidden by the callback that
        /// finishes the batch or by any callback that fails.
        /// </summary>
        private MaterialUI.DialogAlert alert;
        /// <summary>
        /// Requests still outstanding from the latest send; each call to SendPayloadToAlbevia
        /// overwrites this count.
        /// </summary>
        private int pending;
        /// <summary>
        /// Lets only one failure dialog appear per batch when several requests fail; it is reset at
        /// the start of each send.
        /// </summary>
        private bool failureAlertOnScreen;



        #region Init
        public void Init(ILocalCache localCache, SelectionState selectionState, UserAccounts userProfiles)
        {
            _localCache = localCache;
            _selectionState = selectionState;
            _userProfiles = userProfiles;
            // Dives cached before Init runs are not sent automatically, because the subscription
            // starts here.
            _localCache.OnAddedDiveLogIds += SendNewlyDownloadedDiveToAlbevia;
        }
        #endregion Init

        private void SendNewlyDownloadedDiveToAlbevia(string diveId)
        {
            if (diveId.IsNullOrEmpty())
            {
                return;
            }

            // The export-permission check is made only on this background path. The user-triggered
            // sends below check the account type alone, inside SendPayloadToAlbevia.
            if (!AlbeviaPermissions.AccountTypeIsSupported(_userProfiles.GetLastActiveUser()))
            {
                return;
            }
            if (!AlbeviaPermissions.UserHasGivenExportPermission(_userProfiles.GetLastActiveUser()))
            {
                return;
            }

            DiveLog diveLog = _localCache.GetDiveLog(diveId);
            if (!DiveLogModeUtils.IsAlbeviaDive(diveLog))
            {
                return;
            }
            // Samples are looked up by dive id, so diveLogs and diveLogSamples must stay
            // index-aligned; SendPayloadToAlbevia rejects lists whose counts differ.
            List<DiveLogSample> logRecords = _localCache.GetRawDiveLogRecords(DiveLogSerialNumberUtil.GetDiveID(diveLog)).ToList();
            List<DiveLog> diveLogs = new List<DiveLog>();
            diveLogs.Add(diveLog);
            List< List<DiveLogSample>> diveLogSamples = new List<List<DiveLogSample>>();
            diveLogSamples.Add(logRecords);
            // Here withNotify determines if we include the dialog alert popups & complete/failure popups
            // We do not include this when we send newly downloaded dives since this occurs in the background
            SendPayloadToAlbevia(diveLogs, diveLogSamples, false);
        }

        public void SendSelectedDivesToAlbevia()
        {
            List<DiveLog> diveLogList = new List<DiveLog>();
            List<List<DiveLogSample>> diveLogSamples = new List<List<DiveLogSample>>();

            foreach (string diveId in _selectionState.SelectedDives)
            {
                DiveLog diveLog = _localCache.GetDiveLog(diveId);
                if (DiveLogModeUtils.IsAlbeviaDive(diveLog))
                {
                    diveLogList.Add(diveLog);
                    List<DiveLogSample> logRecords = _localCache.GetRawDiveLogRecords(DiveLogSerialNumberUtil.GetDiveID(diveLog)).ToList();
                    diveLogSamples.Add(logRecords);
                }
            }

            // The tracker is advanced before any request is made, so these dives count as sent
            // even if the upload later fails.
            UpdateMostRecentDiveSentForComputer(diveLogList);
            SendPayloadToAlbevia(diveLogList, diveLogSamples);
        }
        public void SendAllDivesToAlbevia()
        {
            List<DiveLog> allDiveLogs = _localCache.GetDiveLogList(null);
            List<DiveLog> diveLogList = new List<DiveLog>();
            List<List<DiveLogSample>> diveLogSamples = new List<List<DiveLogSample>>();

            foreach (DiveLog diveLog in allDiveLogs)
            {
                // The tracker filter keeps only dives numbered at or above the recorded high mark
                // for their computer.
                if (DiveLogModeUtils.IsAlbeviaDive(diveLog) && !AlbeviaDiveHasBeenSent(diveLog))
                {
                    diveLogList.Add(diveLog);
                    List<DiveLogSample> logRecords = _localCache.GetRawDiveLogRecords(DiveLogSerialNumberUtil.GetDiveID(diveLog)).ToList();
                    diveLogSamples.Add(logRecords);
                }
            }

            // An empty list returns silently here, while an empty selection falls through to
            // SendPayloadToAlbevia and shows the failure dialog.
            if (diveLogList.IsNullOrEmpty())
            {
                return;
            }

            UpdateMostRecentDiveSentForComputer(diveLogList);
            SendPayloadToAlbevia(diveLogList, diveLogSamples);
        }

        /// <summary>
        /// A dive counts as sent only when its number is strictly below the highest number recorded
        /// for its computer. The recorded dive itself is not counted, so it is offered again by
        /// SendAllDivesToAlbevia.
        /// </summary>
        private bool AlbeviaDiveHasBeenSent(DiveLog diveLog)
        {
            UserAccount profile = _userProfiles.GetLastActiveUser();
            string serialNumber = DiveLogSerialNumberUtil.GetSerialNumberToHex(diveLog);
            return profile.Config.AlbeviaUserData.SentDivesTracker.ContainsKey(serialNumber) && diveLog.DiveLogHeader.DiveNumber < profile.Config.AlbeviaUserData.SentDivesTracker[serialNumber]; 
        }

        // Highest dive number for a computer is the most recent upload #,
        // Everthing lower than this dive number has already been sent to albevia.
        private void UpdateMostRecentDiveSentForComputer(List<DiveLog> diveLogs)
        {
            // Example: the tracker holds 12 for a serial, and the batch sends dives 10, 12 and 13.
            // The entry becomes 13, so a later SendAllDivesToAlbevia treats 10 and 12 as sent and
            // offers 13 again.
            UserAccount profile = _userProfiles.GetLastActiveUser();
            foreach (DiveLog diveLog in diveLogs)
            {
                string serialNumber = DiveLogSerialNumberUtil.GetSerialNumberToHex(diveLog);
                if (profile.Config.AlbeviaUserData.SentDivesTracker.ContainsKey(serialNumber))
                {
                    if (diveLog.DiveLogHeader.DiveNumber > profile.Config.AlbeviaUserData.SentDivesTracker[serialNumber])
                    {
                        profile.Config.AlbeviaUserData.SentDivesTracker[serialNumber] = diveLog.DiveLogHeader.DiveNumber;
                    }
                }
                else
                {
                    profile.Config.AlbeviaUserData.SentDivesTracker.Add(serialNumber, diveLog.DiveLogHeader.DiveNumber);
                }
            }
        }

        
        private void SendPayloadToAlbevia(List<DiveLog> diveLogs, List<List<DiveLogSample>> diveLogSamples, bool withNotify = true)
        {

            // GetTokenForEnvironment returns the _webToken constant in the editor or when the user
            // has no token. In that case the send stops with a dialog, even when withNotify is
            // false.
            if (GetTokenForEnvironment() == _webToken)
            {
                ShowExportFailed(ScriptLocalization.profile.albevia_token_missing ?? "");
                return;
            }

            failureAlertOnScreen = false;

            if (!AlbeviaPermissions.AccountTypeIsSupported(_userProfiles.GetLastActiveUser()))
            {
                return;
            }

            // Mismatched lists are rejected because the loop pairs diveLogs[i] with
            // diveLogSamples[i].
            if (diveLogs.Count <= 0 || diveLogs.Count != diveLogSamples.Count)
            {
                ShowExportFailed("Dive Log Count Is Zero Or Does Not Match Sample List Count");
                return;
            }

            
            // withNotify gates only this please-wait alert; the completion and failure dialogs in
            // the callback are shown either way.
            if (withNotify)
            {
                alert = DialogManager.ShowAlert("", ScriptLocalization.common.please_wait);
            }
            // Each callback decrements this count once its request ends.
            pending = diveLogs.Count;
            for (int i = 0; i < diveLogs.Count; i++)
            {
                string payloadJson = AlbeviaPayloadAssembler.CreateAlbeviaWebPayload(_userProfiles, diveLogs[i], diveLogSamples[i]);
                UnityWebRequest webRequest = GetWebRequest(payloadJson);
                StartCoroutine(PostWebRequest(webRequest, (success, message) =>
                {
                    pending--;
                    // Completion is shown only by the callback that brings the count to zero, and
                    // only if that request succeeded. For example, with three dives, the third
                    // callback to arrive sees pending at 0 and shows the completion dialog if its
                    // own request succeeded.
                    if (pending <= 0 && success)
                    {
                        SetAlbeviaExportCompleteOnLogs(diveLogs);
                        alert?.Hide();
                        ShowExportComplete();
                    }

                    // Any failed request hides the wait alert. failureAlertOnScreen then lets only
                    // the first failure of the batch open a dialog.
                    if (!success)
                    {
                        alert?.Hide();
                        if (!failureAlertOnScreen)
                        {
                            failureAlertOnScreen = true;
                            ShowExportFailed(ScriptLocalization.profile.albevia_token_missing ?? "");
                        }
                    }

                }));
            }


        }

        private void SetAlbeviaExportCompleteOnLogs(List<DiveLog> diveLogs)
        {
        }

        private string GetURLForEnvironment()
        {
            return _albeviaDiveLogImportURL;
        }

        private string GetTokenForEnvironment()
        {
            if (Application.isEditor)
            {
                return _webToken;
            }
            UserAccount userAccount = _userProfiles.GetLastActiveUser();
            if (userAccount.AlbeviaToken == null)
            {
                return _webToken;
            }
            return userAccount.AlbeviaToken;
        }

        private UnityWebRequest GetWebRequest(string payloadJson)
        {
            // The body is the UTF-8 encoded JSON and the response is buffered. The bearer token is
            // read again here, after SendPayloadToAlbevia has already checked it.
            UnityWebRequest request = new UnityWebRequest(GetURLForEnvironment(), "POST");
            byte[] jsonBytes = System.Text.Encoding.UTF8.GetBytes(payloadJson);
            request.uploadHandler = new UploadHandlerRaw(jsonBytes);
            request.downloadHandler = new DownloadHandlerBuffer();
            request.SetRequestHeader("Content-Type", "application/json");
            request.SetRequestHeader("Authorization", "Bearer " + GetTokenForEnvironment());

            // These log only whether the Authorization header exists, never its value.
            Debug.Log("Should have set auth token");
            Debug.Log("Authorization token set: " + (request.GetRequestHeader("Authorization") != null));

            return request;
        }

        private IEnumerator PostWebRequest(UnityWebRequest request, System.Action<bool, string> result)
        {
            yield return request.SendWebRequest();
            // Success needs both a successful transport result and HTTP 200. Any other status,
            // including other 2xx codes, reports failure along with the response code, error and
            // result text.
            if (request.result == UnityWebRequest.Result.Success && request.responseCode == 200)
            {
                Debug.Log(("albevia export success"));
                result?.Invoke(true, "");
            }
            else
            {
                string details = string.Format("Response: {0}, Error: {1}, Result: {2}", request.responseCode, request.error, request.result);
                result?.Invoke(false, details);
            }
        }



        private void ShowExportComplete()
        {
            MaterialUI.DialogManager.ShowAlert("", null, ScriptLocalization.common.ok, ScriptLocalization.file.export_complete, MaterialIconHelper.GetIcon(MaterialIconEnum.FILE_UPLOAD));
        }

        /// <summary>
        /// requestMessage becomes the dialog's body text under the unsuccessful-export title.
        /// </summary>
        private void ShowExportFailed(string requestMessage)
        {

            MaterialUI.DialogManager.ShowAlert(requestMessage, null, ScriptLocalization.common.ok, ScriptLocalization.file.export_unsuccessful, MaterialIconHelper.GetIcon(MaterialIconEnum.WARNING));
        }

    }


}
