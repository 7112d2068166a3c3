/*
 * Fetches the firmware manifest XML, downloads firmware files to disk and hands them to the
 * command manager, and filters manifest entries for a dive computer. Refresh and update run as
 * Unity coroutines started by the Begin methods and report only through their onComplete and
 * onFail callbacks, while GetFirmwareListFromInternet is an awaitable form of the refresh. The
 * command manager is injected through the constructor or taken from CommandManager.instance in
 * Start, so without injection an update must not begin before Start has run. The filtering methods
 * are static and work on a parsed manifest XDocument.
 */
using Assets.TelveTo.TELBETEC.FileBrowser;
using Assets.Scripts.Utility;
using I2.Loc;
using QuabeRix.Modules.DiveComputer.DeviceCommunication.Firmware;
using QuabeRix.Modules.DiveComputer.Legacy.CommandManager;
using QuabeRix.Modules.DiveComputer.Legacy.Firmware;
using QuabeRix.Modules.DiveComputer.Legacy.DivingComputer;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;
using System.Threading.Tasks;
using System.Xml.Linq;
using UnityEngine;
using UnityEngine.Networking;
using static QuabeRix.Modules.DiveComputer.Firmware.FirmwareManager.FirmwareManager;
using Assets.Scripts.Communication.DeviceCommunication.Helpers;
using Assets.Scripts.Communication.Firmware;
using Assets.Scripts.DataManagers;

namespace QuabeRix.Modules.DiveComputer.Firmware.FirmwareManager
{
    public class FirmwareManager : MonoBehaviour, IFirmwareProvider
    {
        public const string FIRMWARE_MANIFEST_URL = "https://firmware-updates.example/liveupdates/firmwareupdate.xml";
        private ICommandManager _commandManager;

        public FirmwareManager(ICommandManager commandmanager = null)
        {
            _commandManager = commandmanager;
        }

        #region IFirmwareProvider Members
        public void Start()
        {
            if (_commandManager == null)
            {
                _commandManager = CommandManager.instance;
            }
        }

        public void BeginRefreshFirmwareList(Action<RefreshFirmwareResponse> onComplete, Action<RefreshFirmwareResponse> onFail)
        {
            StartCoroutine(RefreshFirmwareList(onComplete, onFail));
        }

        /// <summary>
        /// refreshes firmware data from server
        /// </summary>
        /// <returns></returns>
        public static async Task<RefreshFirmwareResponse> GetFirmwareListFromInternet()
        {
            var firmwareManifestWww = new WWW(FIRMWARE_MANIFEST_URL);
            await firmwareManifestWww;
            try
            {
                var firmwareManifestDocument = XDocument.Parse(firmwareManifestWww.text);
                return new RefreshFirmwareResponse { FirmwareManifest = firmwareManifestDocument };
            }
            catch (Exception e)
            {
                Debug.LogError("There was an error downloading the XML file in FirmwareManager.cs: " + e.Message + " " + e.StackTrace);
                return new RefreshFirmwareResponse { ErrorCode = RefreshFirmwareResponse.ErrorCodes.XML_PARSE_EXCEPTION };
            }
        }

        /// <summary>
        /// onFail is called without a null check, so it must be given; onComplete may be null. At
        /// most one callback runs: NO_INTERNET, XML_PARSE_EXCEPTION, or the parsed manifest.
        /// </summary>
        private IEnumerator RefreshFirmwareList(Action<RefreshFirmwareResponse> onComplete, Action<RefreshFirmwareResponse> onFail)
        {
            XDocument firmwareManifestDocument = null;

            if (InternetVerifier.IsInternetOn() == true)
            {
                // Assigns a process-wide static callback that stays in place after this coroutine
                // ends, so it also governs other ServicePointManager-based connections in the app.
                ServicePointManager.ServerCertificateValidationCallback = MyRemoteCertificateValidationCallback;

                WWW firmwareManifestWww = new WWW(FIRMWARE_MANIFEST_URL);
                yield return firmwareManifestWww;

                try
                {
                    firmwareManifestDocument = XDocument.Parse(firmwareManifestWww.text);
                }
                catch (Exception e)
                {
                    Debug.LogError("There was an error downloading the XML file in FirmwareManager.cs: " + e.Message + " " + e.StackTrace);
                    onFail(new RefreshFirmwareResponse { ErrorCode = RefreshFirmwareResponse.ErrorCodes.XML_PARSE_EXCEPTION });
                    yield break;
                }
            }

            // A null document reaches here only when the internet check failed, since a parse
            // failure has already called onFail and exited.
            if (firmwareManifestDocument == null)
            {
                onFail(new RefreshFirmwareResponse { ErrorCode = RefreshFirmwareResponse.ErrorCodes.NO_INTERNET });
                yield break;
            }

            if (onComplete != null)
            {
                onComplete(new RefreshFirmwareResponse { FirmwareManifest = firmwareManifestDocument });
            }
        }
        #endregion

        #region UpdateFirmware
        /// <summary>
        /// selectedFirmware.Uri must be set; entries built by GetFirmwareListForDiveComputer have a
        /// null Uri when the manifest entry has no url element.
        /// </summary>
        public void BeginFirmwareUpdate(FirmwareInformation selectedFirmware, string firmwareFileDownloadPath, Action<InstallFirmwareResult> onComplete, Action<InstallFirmwareResult> onFail)
        {
            StartCoroutine(DownloadFirmwareThenUpdate(selectedFirmware.Uri.AbsoluteUri,
                firmwareFileDownloadPath,
                onComplete,
                onFail));
        }

        /// <summary>
        /// Every download failure is reported as UNABLE_TO_DOWNLOAD_FIRMWARE_FILE; on success the
        /// saved file path goes to the command manager before onComplete gets an empty
        /// InstallFirmwareResult.
        /// </summary>
        public IEnumerator DownloadFirmwareThenUpdate(string firmwareUrl, string destinationFilePath, Action<InstallFirmwareResult> onComplete, Action<InstallFirmwareResult> onFail)
        {
            yield return DownloadFirmwareFile(firmwareUrl, destinationFilePath,
                // downloading to device successful
                (result) =>
                {
                    _commandManager.DownloadFirmware(result.Filename);
                    onComplete(new InstallFirmwareResult());


                }, // can't download firmware file
                (result) => // aborting
                {
                    onFail(new InstallFirmwareResult { ErrorCode = InstallFirmwareResult.ErrorCodes.UNABLE_TO_DOWNLOAD_FIRMWARE_FILE });
                });
        }

        public static IEnumerator DownloadFirmwareFile(string firmwareUrl, string destinationFilePath, Action<DownloadFirmwareResult> onComplete, Action<DownloadFirmwareResult> onFail)
        {
            WWW www = new WWW(firmwareUrl);
            yield return www;

            // Time limit in seconds, summed from Time.deltaTime one frame at a time: at 60 frames
            // per second the 120 second limit is passed after about 7200 frames, and the download
            // then counts as failed.
            float firmwareDownloadTimeElapsed = 0;
            bool failed = false;
            while (!www.isDone)
            {
                if (firmwareDownloadTimeElapsed > 120)
                {
                    failed = true;
                    break;
                }
                firmwareDownloadTimeElapsed += Time.deltaTime;
                yield return null;
            }

            if (failed == true || string.IsNullOrEmpty(www.error) == false)
            {
                Debug.Log("There was an error downloading the firmware aes file [" + firmwareUrl + "] in FirmwareManager.cs with error " + www.error);
                onFail(new DownloadFirmwareResult { ErrorCode = DownloadFirmwareResult.ErrorCodes.UNABLE_TO_DOWNLOAD_FIRMWARE_FILE });
                yield break;
            }

            // Delete previous .aes file in storage if exists
            if (File.Exists(destinationFilePath))
            {
                File.Delete(destinationFilePath);
            }

            File.WriteAllBytes(destinationFilePath, www.bytes);

            onComplete(new DownloadFirmwareResult { Filename = destinationFilePath });
        }

        // WWW was blocked on ssl certificate, exception was "The SSL connection could not be established", 
        // "Could not create SSL/TLS secure channel", was enabled to download firmware from XML list
        static bool MyRemoteCertificateValidationCallback(System.Object sender,
            X509Certificate certificate,
            X509Chain chain,
            SslPolicyErrors sslPolicyErrors)
        {
            Debug.Log("Checking ssl cert.");

            bool isOk = true;
            // If there are errors in the certificate chain, look at each error to determine the cause.
            if (sslPolicyErrors != SslPolicyErrors.None)
            {
                // Masking out RemoteCertificateChainErrors leaves any other error, such as a name
                // mismatch or a missing certificate, and those reject the connection at once; only
                // pure chain errors reach the loop below.
                if ((sslPolicyErrors & ~SslPolicyErrors.RemoteCertificateChainErrors) != SslPolicyErrors.None)
                {
                    return false;
                }
                for (int i = 0; i < chain.ChainStatus.Length; i++)
                {
                    // Each chain status other than RevocationStatusUnknown triggers a rebuild with
                    // online revocation checking over the whole chain and a one minute retrieval
                    // timeout; a chain whose only problem is unknown revocation status is
                    // accepted, and a failed rebuild sets isOk false while the loop continues.
                    if (chain.ChainStatus[i].Status != X509ChainStatusFlags.RevocationStatusUnknown)
                    {
                        chain.ChainPolicy.RevocationFlag = X509RevocationFlag.EntireChain;
                        chain.ChainPolicy.RevocationMode = X509RevocationMode.Online;
                        chain.ChainPolicy.UrlRetrievalTimeout = new TimeSpan(0, 1, 0);
                        chain.ChainPolicy.VerificationFlags = X509VerificationFlags.NoFlag;
                        bool chainIsValid = chain.Build((X509Certificate2)certificate);
                        if (!chainIsValid)
                        {
                            Debug.LogError("Ssl security chain is not valid for " + certificate);
                            isOk = false;
                        }
                    }
                }
            }
            return isOk;
        }
        #endregion

        /// <summary>
        /// Returns the firmware for the given dive computer. The dive computer determines 
        /// if English Only is set to true or false.
        /// </summary>
        /// <param name="firmwareManifest"></param>
        /// <param name="diveComputer"></param>
        /// <returns></returns>
        public static IEnumerable<FirmwareInformation> GetFirmwareListForDiveComputer(XDocument firmwareManifest, Legacy.DivingComputer.DiveComputer diveComputer)
        {
            // A null manifest or dive computer yields an empty list rather than an exception.
            if (firmwareManifest == null)
            {
                return new List<FirmwareInformation>();
            }

            if (diveComputer == null)
            {
                return new List<FirmwareInformation>();
            }

            var onlyEnglishCertified = IsOnlyEnglishCertified(diveComputer);
            var englishOnlyOem = IsEnglishOnlyAvailable(diveComputer);
            // English-only filtering applies when either check is true; HardwareType is then the
            // model id matched against the manifest.
            var onlyEnglish = onlyEnglishCertified || englishOnlyOem;

            return GetFirmwareListForDiveComputer(firmwareManifest, diveComputer.HardwareType, onlyEnglish);
        }

        public static bool IsOnlyEnglishCertified(Legacy.DivingComputer.DiveComputer diveComputer)
        {
            // True only when the firmware type is exactly DiveCAN, compared case-sensitively, and
            // the OEM is not TeKufaa.
            return diveComputer.FirmwareType.Equals("DiveCAN") && diveComputer.Oem != Assets.Scripts.Utility.UIMapping.Oem.TeKufaa;
        }

        public static bool IsEnglishOnlyAvailable(Legacy.DivingComputer.DiveComputer diveComputer)
        {
            // Whole-string, case-insensitive comparison: a description of "nerd" or "PREDATOR"
            // matches, but "NERD 2" does not.
            var osdDescription = "Predator".ToLower();
            var nerd2Description = "NERD".ToLower();
            var currentDescription = diveComputer.Description.ToLower();

            return currentDescription.Equals(osdDescription) || currentDescription.Equals(nerd2Description);
        }

        /// <summary>
        /// Returns a list of firmware that should be visible to the user.
        /// </summary>
        /// <param name="firmwareManifest"></param>
        /// <param name="fwID"></param>
        /// <param name="onlyEnglish"></param>
        /// <returns></returns>
        public static IEnumerable<FirmwareInformation> GetFirmwareListForDiveComputer(XDocument firmwareManifest, string fwID, bool onlyEnglish)
        {
            if (firmwareManifest == null)
            {
                return new List<FirmwareInformation>();
            }

            // The query is lazy and runs each time the result is enumerated, so a url or
            // releasenotes value that isn't a valid absolute URI makes new Uri throw at that
            // point, not here.
            return firmwareManifest.Descendants("firmware")
                                   .Where(x => x.Attribute("model")?.Value == fwID && (!onlyEnglish || x.Element("language")?.Value == "English"))
                                   .Select(item => new FirmwareInformation
                                   {
                                       Language = item.Elements("language").Any() ? item.Element("language").Value : "",
                                       Uri = item.Elements("url").Any() ? new Uri(item.Element("url").Value) : null,
                                       ReleaseNotesURI = item.Elements("releasenotes").Any() ? new Uri(item.Element("releasenotes").Value) : null,
                                       Version = item.Elements("version").Any() ? CoreFirmwareHelper.FirmwareVersionToInt(item.Element("version").Value) : 0,
                                       SupportURL = item.Elements("supporturl").Any() ? item.Element("supporturl").Value : ""
                                   });
        }
    }
}
