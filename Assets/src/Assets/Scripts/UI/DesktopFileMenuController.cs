/*
 * Drives the desktop File menu: it imports dives from legacy or current-format databases, log
 * files, UDDF and JSON, exports the selected dives to files, databases or external services,
 * deletes dives and opens the data folder. Initialize must run first, because it stores the cache,
 * event processor and accounts, and builds the exporters every other method relies on. Imports run
 * either as coroutines wrapped in a SerialTaskCollection or from async browse methods that first
 * await an overwrite confirmation. Most import and export paths share one progress dialog held in
 * _loadingDialogProgress, which HideLoadingBar closes and UpdateDialogProgress advances.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Assets.Scripts.Communication.Cloud.Users;
using Assets.Scripts.FileFormats.Export;
using Assets.Scripts.Persistence.LocalCache;
using Assets.Scripts.Persistence.LocalCache.Legacy;
using Assets.Scripts.Persistence.LocalCache.LogData;
using Assets.TelveTo.TELBETEC.FileBrowser;
using Assets.Scripts.ImportExport;
using Assets.Scripts.UI.ViewState;
using Assets.QuabeRix.Modules.Analytics.AppBehaviour;
using Assets.QuabeRix.Modules.OEMs.Albevia;
using Assets.QuabeRix.Modules.OEMs.Albevia.UI;
using Castle.Core.Internal;
using DiveLogModels;
using ExtendedCoreParserUtilities;
using I2.Loc;
using MaterialUI;
using QuabeRix.Modules.DiveComputer.Bluetooth;
using RalbeVia;
using SWCFileBrowser = Assets.TelveTo.TELBETEC.FileBrowser.SWCFileBrowser;
using Svelto.Tasks;
using QuabeRix.Util;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI
{
    /// <summary>
    /// Unity component whose public methods are the menu's actions; the private helpers depend on
    /// the collaborators that Initialize stores.
    /// </summary>
    public class DesktopFileMenuController : MonoBehaviour
    {
        /// <summary>
        /// PlayerPrefs key for the last chosen database path, used as the start folder the next
        /// time the database browser opens.
        /// </summary>
        private const string IMPORT_LAST_SAVED_SWCD_KEY = "ImportLastSavedSWCDpath";
        /// <summary>
        /// PlayerPrefs key that marks the one-time legacy desktop check as done; once it is set,
        /// ImportSWLegacyDesktop returns at once.
        /// </summary>
        public const string FIRST_TIME_INSTALLING_KEY = "CloudDesktopFirstInstall";

        /// <summary>
        /// File browser filter for database import, written without the leading dot.
        /// </summary>
        private static readonly string[] DatabaseExtensionsArray = {"db"};

        /// <summary>
        /// Extensions offered by BrowseForSwlogzpFiles; every selected file is passed to
        /// ImportDiveUtil.ImportSwLogFile.
        /// </summary>
        public static readonly string[] TordefenImportExtensionsArray =
        {
            "swlogzp",
            "swlogdata",
            "swlogz",
            "diag"
        };

        /// <summary>
        /// Both letter cases are listed so the filter matches either spelling of the extension.
        /// </summary>
        public static readonly string[] UDDFExtentions = {"UDDF", "uddf"};
        /// <summary>
        /// Shared selection singleton; Initialize subscribes to its changes and the export methods
        /// read SelectedDives from it.
        /// </summary>
        private readonly SelectionState _selectionState = SelectionState.Instance;
        /// <summary>
        /// The single progress dialog reused by imports and exports; starting a new one replaces
        /// this reference, so HideLoadingBar and UpdateDialogProgress act only on the latest
        /// dialog.
        /// </summary>
        private MaterialUI.DialogProgress _loadingDialogProgress;
        private EventProcessor _eventProcessor;

        /// <summary>
        /// Assigned in the inspector; each entry gets Init once and then every selection change.
        /// </summary>
        [SerializeField] private DisableIfNoDivesSelected[] _disableIfNoDivesObjects;
        private ILocalCache _localCache;
        private UserAccounts _userProfiles;
        /// <summary>
        /// Runs the legacy database import coroutine; the multi-file import uses this component's
        /// own StartCoroutine instead.
        /// </summary>
        private MonoBehaviour _coroutineRunner;
        private DiveFileExporter _diveFileExporter;
        private ExporterDialogues _exporterDialogues;
        private DiveDeleter _diveDeleter;
        /// <summary>
        /// Found by a scene search in SetupFileExporters rather than passed in.
        /// </summary>
        private AlbeviaController _albeviaController;
        [SerializeField] private HideIfNotAlbevia _hideIfNotAlbevia;
        private DiveDBExporter _diveDBExporter;
        [SerializeField] private GameObject _exportToDiveTordefen;

        /// <summary>
        /// The fields are assigned before SetupFileExporters because the exporters take _localCache
        /// and _userProfiles. The exporters are built before InitDisableNoDivesObjects because its
        /// first OnDivesSelected call uses _localCache and _albeviaController.
        /// </summary>
        public void Initialize(MonoBehaviour routineRunner, ILocalCache localCache,
            EventProcessor eventProcessor, UserAccounts userProfiles)
        {
            _coroutineRunner = routineRunner;
            _localCache = localCache;
            _eventProcessor = eventProcessor;
            _userProfiles = userProfiles;

            SetupFileExporters();
            InitDisableNoDivesObjects();
            _selectionState.OnDivesSelected += OnDivesSelected;
            _diveDeleter = new DiveDeleter(_localCache);

            // The export-to-logbook button is shown only when the NewAppSupport export flag is on.
            _exportToDiveTordefen.SetActive(NewAppSupport.EnableExport);

            // The legacy check waits until the cache has finished loading; the loaded items are
            // ignored.
            localCache.OnLoadingProgressFinished += items => { ImportSWLegacyDesktop(); };
        }


        /// <summary>
        /// Runs once per install. When a real user is active and the legacy database file exists,
        /// it queues the detection prompt. The flag is set even when no database is found, but not
        /// when the user is missing or still "loadinguser", so in that case the check runs again on
        /// the next load.
        /// </summary>
        private void ImportSWLegacyDesktop()
        {
            if (PlayerPrefs.HasKey(FIRST_TIME_INSTALLING_KEY))
            {
                return;
            }

            var activeUser = UserAccounts.ActiveProfileName;
            if (string.IsNullOrEmpty(activeUser) || activeUser == "loadinguser")
            {
                return;
            }

            // The file name is appended without a separator, so this relies on the legacy
            // directory string ending in one.
            if (File.Exists(AccountManager.Instance.GetLegacyTordefenDesktopDirectory() + "dive_book_1.db"))
            {
                Debug.Log("IsLegacyRecordFormat");
                // Queued on the event processor instead of being shown directly from the cache
                // callback.
                _eventProcessor.QueueEvent(CheckForTordefenDesktopFiles);
            }

            PlayerPrefs.SetInt(FIRST_TIME_INSTALLING_KEY, 1);
        }

        /// <summary>
        /// Each object is initialized, then the current selection is pushed to it so its state is
        /// correct before the first selection event.
        /// </summary>
        private void InitDisableNoDivesObjects()
        {
            for (int i = 0; i < _disableIfNoDivesObjects.Length; i++)
            {
                _disableIfNoDivesObjects[i].Init();
            }

            OnDivesSelected(_selectionState.SelectedDives);
        }

        /// <summary>
        /// Every selection change reaches each object. The Albevia visibility is updated only when
        /// the selection is non-empty and the cache is not loading; otherwise it keeps its last
        /// state.
        /// </summary>
        private void OnDivesSelected(List<string> diveIds)
        {
            if (_disableIfNoDivesObjects == null)
                return;

            for (var i = 0; i < _disableIfNoDivesObjects.Length; i++)
            {
                _disableIfNoDivesObjects[i].OnDivesSelected(diveIds);
            }

            // IsNullOrEmpty is the Castle extension, so a null list takes the early return here
            // instead of throwing.
            if (diveIds.IsNullOrEmpty() || _localCache.IsLoading())
                return;

            var diveLogsForSelectedIds = _localCache.GetDiveLogsByIds(diveIds);
            _hideIfNotAlbevia.UpdateDisplayState(diveLogsForSelectedIds, _albeviaController.CanShowExportOptions());
        }

        public void DeleteDives()
        {
            _diveDeleter.ShowDeleteDialog();
        }

        /// <summary>
        /// One ExportFormatGetter is shared by the file exporter and the export dialogues, so both
        /// resolve formats the same way.
        /// </summary>
        private void SetupFileExporters()
        {
            var exportFormatGetter = new ExportFormatGetter(_localCache);
            _diveFileExporter = new DiveFileExporter(exportFormatGetter, _localCache, _selectionState);
            _diveDBExporter = new DiveDBExporter(_localCache, _selectionState, _userProfiles);
            _exporterDialogues = new ExporterDialogues(exportFormatGetter);
            _albeviaController = FindAnyObjectByType<AlbeviaController>();
        }

        /// <summary>
        /// Tries an exclusive read-write open, and any IOException counts as locked.
        /// FileNotFoundException and DirectoryNotFoundException derive from IOException, so a
        /// missing path also returns true. Other exception types, such as
        /// UnauthorizedAccessException, are not caught and reach the caller.
        /// </summary>
        public static bool IsFileLocked(string path)
        {
            FileStream stream = null;

            try
            {
                stream = new FileStream(path, FileMode.Open, FileAccess.ReadWrite, FileShare.None);
            }
            catch (IOException)
            {
                return true;
            }
            finally
            {
                // The handle is closed in finally so the probe does not leave the file held open.
                stream?.Close();
            }

            //file is not locked
            return false;
        }

        /// <summary>
        /// The instance overload stores the dialog in _loadingDialogProgress so HideLoadingBar and
        /// UpdateDialogProgress can reach it. The call with five arguments resolves to the static
        /// overload, which stores nothing.
        /// </summary>
        private MaterialUI.DialogProgress ShowLoadingDialog(string title, string textBody, ImageData icon,
            System.Action OnCloseDialog)
        {
            _loadingDialogProgress = ShowLoadingDialog(title, textBody, icon, OnCloseDialog, true);
            return _loadingDialogProgress;
        }

        /// <summary>
        /// ShowProgressLinear takes the body text before the title, so the order is swapped here
        /// relative to this method's parameters.
        /// </summary>
        private static MaterialUI.DialogProgress ShowLoadingDialog(string title, string textBody, ImageData icon,
            System.Action OnCloseDialog, bool startAtbeginning = true)
        {
            return DialogManager.ShowProgressLinear(textBody, title,
                icon, startAtbeginning, OnCloseDialog);
        }

        /// <summary>
        /// Progress callback for the file exporter, which sends a zero-based index. For example,
        /// currentIndex 0 and total 4 give progress 0.25 and body text "1/4 - msg". It does nothing
        /// when no dialog is stored.
        /// </summary>
        private void UpdateDialogProgress(int currentIndex, int total, string msg)
        {
            if (_loadingDialogProgress == null)
            {
                return;
            }

            var progress = (currentIndex + 1f) / total;
            _loadingDialogProgress
                ?.progressIndicator.SetProgress(progress, true);

            _loadingDialogProgress?.SetBodyText($"{currentIndex + 1}/{total} - {msg}");
        }

        /// <summary>
        /// Opens in the last database path, or in the legacy desktop directory the first time.
        /// </summary>
        public async void BrowseForTordefenDatabase()
        {
            var result = await SWCFileBrowser.OpenFilePanelAsync(PlayerPrefs.GetString(IMPORT_LAST_SAVED_SWCD_KEY,
                AccountManager.Instance.GetLegacyTordefenDesktopDirectory()), ScriptLocalization.file.open_database,
                DatabaseExtensionsArray);
            FileDataBaseBrowserAction(result.IsCanceled, result.Path);
        }

        /// <summary>
        /// Cancelling only closes any progress bar. Otherwise the path is saved as the next start
        /// folder before the import begins.
        /// </summary>
        private void FileDataBaseBrowserAction(bool canceled, string filePath)
        {
            if (canceled)
            {
                Debug.Log("[Open File] Canceled");
                HideLoadingBar();
                return;
            }

            PlayerPrefs.SetString(IMPORT_LAST_SAVED_SWCD_KEY, filePath);
            ImportDatabaseFromPath(filePath);
        }

        /// <summary>
        /// The legacy check runs first, so a file that passes both checks is imported as legacy. A
        /// file that passes neither only gets a message. Either import starts only after the user
        /// confirms the overwrite alert, which is also when the analytics event is recorded.
        /// </summary>
        public void ImportDatabaseFromPath(string filePath)
        {
            string analyticsImportType;
            Action<string> importFunction;
            if (TordefenDatabaseDescriminator.IsTordefenDesktopDatabase(filePath))
            {
                importFunction = ImportFunctionLegacyDatabase;
                analyticsImportType = "TordefenDesktop";
            }
            else
            {
                if (TordefenDatabaseDescriminator.IsQuabeRixDatabase(filePath))
                {
                    importFunction = ImportFunctionQuabeRixDatabase;
                    analyticsImportType = "QuabeRix";
                }
                else
                {
                    CommonFileDialogues.ShowNotATordefenDatabase();
                    return;
                }
            }

            DialogManager.ShowAlert(ScriptLocalization.file.overwrite_dives, () =>
                {
                    AppBehaviourAnalyticsTracker.RegisterUserEvent(UserActions.UA_Import, analyticsImportType);
                    importFunction.Invoke(filePath);
                }, ScriptLocalization.common.ok, ScriptLocalization.file.data_overwrite,
                MaterialIconHelper.GetIcon(MaterialIconEnum.WARNING),
                () =>
                {
                    //Cancelled
                }, ScriptLocalization.common.cancel);
        }

        /// <summary>
        /// Shows the overwrite warning and maps OK and Cancel to the two callbacks; the dismiss
        /// callback is optional.
        /// </summary>
        private void ShowOverWritePrompt(Action confirmAction, Action dismissedAction = null)
        {
            DialogManager.ShowAlert(ScriptLocalization.file.overwrite_dives, () => { confirmAction(); },
                ScriptLocalization.common.ok, ScriptLocalization.file.data_overwrite,
                MaterialIconHelper.GetIcon(MaterialIconEnum.WARNING),
                () => { dismissedAction?.Invoke(); }, ScriptLocalization.common.cancel);
        }

        /// <summary>
        /// Delegates to the static sync using the BuildImportType import type.
        /// </summary>
        private void ImportFunctionQuabeRixDatabase(string filePath)
        {
            SyncQuabeRixDesktop(filePath, _localCache,
                DiveLogExternalDatabaseUtil.BuildImportType);
        }

        /// <summary>
        /// Wraps the coroutine in a SerialTaskCollection and runs it on the runner passed to
        /// Initialize.
        /// </summary>
        private void ImportFunctionLegacyDatabase(string filePath)
        {
            var serialTasks = new SerialTaskCollection
            {
                ImportTordefenDesktopDbEnumerator(filePath)
            };
            _coroutineRunner.StartCoroutine(serialTasks.GetEnumerator());
        }

        public void HideLoadingBar()
        {
            CommonFileController.HideLoadingBar(_loadingDialogProgress);
        }

        /// <summary>
        /// Imports every dive from a legacy desktop database on the main thread, one dive per
        /// frame. When done, it pulls log data files from a sibling swlogdata folder, reloads the
        /// imported ids, and reports the count.
        /// </summary>
        private IEnumerator ImportTordefenDesktopDbEnumerator(string filePath)
        {
            _loadingDialogProgress = DialogManager.ShowProgressLinear(
                ScriptLocalization.file.loading_tordefen_desktop_dives, ScriptLocalization.common.loading,
                MaterialIconHelper.GetIcon(MaterialIconEnum.HOURGLASS_EMPTY), false, HideLoadingBar);

            // Waits one second before the blocking read below, which otherwise runs within a
            // single frame.
            yield return new WaitForSeconds(1);

            TordefenDesktopDataService desktopDataService = new TordefenDesktopDataService(filePath);
            // ToList reads every dive up front, so the count is known for the progress text.
            var tordefenDesktopDives = desktopDataService.GetSWDDiveLogs().ToList();

            var importedDives = new List<string>();
            // Each dive is imported and its id recorded, then one frame is yielded so the dialog
            // redraws. For example, after the second of 4 dives the text reads 2 of 4 and the bar
            // is at 0.5.
            for (int i = 0; i < tordefenDesktopDives.Count; i++)
            {
                var diveLog = tordefenDesktopDives[i];
                ImportDiveUtil.ImportMemoryDiveLog(_localCache, diveLog);
                importedDives.Add(DiveLogSerialNumberUtil.GetDiveID(diveLog));
                _loadingDialogProgress.bodyText.text =
                    string.Format(ScriptLocalization.file.f_loading_dive_of_0_1, i + 1,
                        tordefenDesktopDives.Count);
                _loadingDialogProgress.progressIndicator.SetProgress((i + 1f) / tordefenDesktopDives.Count, false);
                yield return new WaitForUpdate();
            }

            // Looks for a swlogdata folder beside the database file.
            string diveLogDataPath = Path.GetFullPath(Path.GetDirectoryName(filePath)) + "/swlogdata";
            if (Directory.Exists(diveLogDataPath))
            {
                DiveLogExternalDatabaseUtil
                    .SearchForAccountPNFFilesOfIdsAndImportIfAvailable(diveLogDataPath, _localCache, () =>
                    {
                    });
            }

            // All imported ids are reloaded in one call after the loop instead of once per dive.
            _localCache.ReloadDives(importedDives.ToArray(), InvalidateEvent<string>.ChangeSources.Local);

            // The data service is closed only after the reload, then the bar is hidden and the
            // total dive count is shown.
            desktopDataService.Close();
            HideLoadingBar();

            DialogManager.ShowAlert(
                string.Format(ScriptLocalization.profile.f_transfer_dives_complete_description_0,
                    tordefenDesktopDives.Count), () => { }, ScriptLocalization.common.ok,
                ScriptLocalization.profile.transfer_dives_complete_title,
                MaterialIconHelper.GetIcon(MaterialIconEnum.DONE));
        }

        /// <summary>
        /// Static so that other code can call it without a controller instance. On success, it
        /// scans the database's folder for data files of the imported ids. On failure, only the
        /// first exception in the import report is shown.
        /// </summary>
        public static void SyncQuabeRixDesktop(string filePath, ILocalCache localCache,
            DiveLogExternalDatabaseUtil.SWCDBImportDiveLogType swcdbImportType, bool dismissable = true)
        {
            CommonFileController.ImportQuabeRixDb(
                filePath, localCache, swcdbImportType,
                ids =>
                {
                    DiveLogExternalDatabaseUtil.SearchForAccountPNFFilesOfIdsAndImportIfAvailable(
                        Path.GetFullPath(Path.GetDirectoryName(filePath)), localCache, () =>
                        {
                        });
                    return;
                }, importReport =>
                {
                    CommonFileDialogues.ShowErrorException(filePath, importReport.Exceptions.First());
                }, dismissable);
        }

        /// <summary>
        /// Steps run in order: cancel check, overwrite confirmation, saving the first selected path
        /// as the next start folder, then the import coroutine.
        /// </summary>
        public async void BrowseForSwlogzpFiles()
        {
            var result = await SWCFileBrowser.OpenMultipleFilesAsync(FileUtil.LastSavedPath,
                ScriptLocalization.file.open_files,
                TordefenImportExtensionsArray);

            if (result.IsCanceled)
            {
                HideLoadingBar();
                return;
            }

            if (!await ShowOverWritePromptAsync())
            {
                return;
            }

            var selfPath = result.Paths[0];
            FileUtil.SetLastSavedPath(selfPath);
            SerialTaskCollection serialTasks = new SerialTaskCollection();
            // Each file is imported and its ids are reloaded at once. The ids are returned so the
            // coroutine can count them.
            serialTasks.Add(ImportMultipleFilesEnumeratorNoLocalCache(result.Paths, filePath =>
            {
                string[] ids = ImportDiveUtil.ImportSwLogFile(_localCache, filePath);
                _localCache.ReloadDives(ids, InvalidateEvent<string>.ChangeSources.Local);

                return ids;
            }));
            StartCoroutine(serialTasks.GetEnumerator());
        }

        /// <summary>
        /// Imports each file and collects failures instead of stopping. A file that throws is
        /// logged and skipped without yielding a frame. A file that succeeds yields one frame
        /// before its id count is checked.
        /// </summary>
        private IEnumerator ImportMultipleFilesEnumeratorNoLocalCache(string[] filePaths, Func<string, string[]> importFunc)
        {
            _loadingDialogProgress = DialogManager.ShowProgressLinear(ScriptLocalization.file.importing_dives, "",
                MaterialIconHelper.GetIcon(MaterialIconEnum.IMPORT_EXPORT), true, HideLoadingBar);

            int processFiles = 0;
            int totalFiles = filePaths.Length;
            var failedErrors = new List<string>();
            foreach (var filePath in filePaths)
            {
                var addedIds = new List<string>();
                _loadingDialogProgress.SetBodyText(string.Format(ScriptLocalization.file.f_importing_0, filePath));
                try
                {
                    var diveIds = importFunc.Invoke(filePath);
                    addedIds.AddRange(diveIds);
                    // Uses the count from before this file: with 3 files, the first success sets
                    // 0/3 and the second sets 1/3.
                    _loadingDialogProgress.progressIndicator.SetProgress(processFiles++ / (float) totalFiles, false);
                }
                catch (Exception e)
                {
                    Debug.LogError(e);
                    failedErrors.Add("File " + filePath + " error " +
                                        string.Format(ScriptLocalization.file.f_show_export_error_alert_0,
                                            filePath));
                    continue;
                }

                yield return null;

                // A file that imports without error but yields no ids is still listed as a
                // failure.
                if (!addedIds.Any())
                {
                    failedErrors.Add("ScriptLocalization.file.failed_to_parse_dive " + filePath);
                }
                else if (addedIds.Count > 1)
                {
                    // A file holding several dives enlarges the total: with 2 files, a first file
                    // giving 3 ids makes totalFiles 4.
                    totalFiles += addedIds.Count - 1;
                }
            }

            // All failures are joined into one alert, one line each, rather than shown per file.
            if (failedErrors.Any())
            {
                var errorsMessage = string.Join("\n", failedErrors);
                ShowFailedAlert(errorsMessage, ScriptLocalization.common.error);
            }

            HideLoadingBar();

            // Passes the processed count, the adjusted total and the number of files picked.
            FileImporterUtil.ShowImportCompleteAlert(processFiles, totalFiles, filePaths.Length, _loadingDialogProgress);
        }

        /// <summary>
        /// Shared multi-file browse: cancelling closes any progress bar, and otherwise the first
        /// path is saved as the start folder and all chosen paths go to importAction.
        /// </summary>
        public async void BrowseForFiles(string[] extentions, Action<string[]> importAction)
        {
            var chooseResult = await SWCFileBrowser.OpenMultipleFilesAsync(FileUtil.LastSavedPath,
                ScriptLocalization.file.open_files, extentions);

            if (chooseResult.IsCanceled)
            {
                HideLoadingBar();
                return;
            }

            var selfPath = chooseResult.Paths[0];
            FileUtil.SetLastSavedPath(selfPath);
            importAction.Invoke(chooseResult.Paths);
        }

        /// <summary>
        /// One import report is shared by all files chosen in a single browse.
        /// </summary>
        public void BrowseForUDDFFiles()
        {
            var report = new ImportDiveUtil.ImportReport();
            BrowseForFiles(UDDFExtentions, async filePaths =>
            {
                if (await ShowOverWritePromptAsync())
                {
                    FileImporterUtil.ImportFilesAsync(_localCache,
                        filePaths,
                        path => ImportDiveUtil.ImportUDDF(_localCache, path, report), CommonFileDialogues.ShowErrorException,
                        FileImporterUtil.ShowImportCompleteAlert);
                }
            });
        }

        /// <summary>
        /// Turns the callback-based overwrite alert into a Task. It polls the flag that either
        /// button sets, then waits one more update before returning whether OK was pressed.
        /// </summary>
        private async Task<bool> ShowOverWritePromptAsync()
        {
            bool confirmed = false;
            bool selectionDone = false;

            ShowOverWritePrompt(() =>
            {
                confirmed = true;
                selectionDone = true;
            }, () => {
                confirmed = false;
                selectionDone = true;
            });

            await TaskEx.WaitWhile(() => !selectionDone, 25, -1);
            await new WaitForUpdate();
            return confirmed;
        }

        /// <summary>
        /// Each parsed dive is added to or updated in the cache and its id returned. Any failure
        /// shows only the exception message.
        /// </summary>
        public void BrowseForJsonFiles()
        {
            var jsonImporter = new JSONImporter();
            BrowseForFiles(new[] {"json"}, filePaths =>
            {
                FileImporterUtil.ImportFilesAsync(_localCache,
                    filePaths,
                    path =>
                    {
                        var diveLogs = jsonImporter.ImportDives(path);
                        foreach (var diveLog in diveLogs)
                        {
                            _localCache.AddOrUpdate(diveLog);
                        }

                        return diveLogs.Select(x => DiveLogSerialNumberUtil.GetDiveID(x)).ToArray();
                    },
                    (s, exception) => { ShowFailedAlert(exception.Message, ScriptLocalization.common.error); },
                    FileImporterUtil.ShowImportCompleteAlert);
            });
        }

        /// <summary>
        /// Opens the current account's data folder in the system file browser.
        /// </summary>
        public void OpenFileLocation()
        {
            NativeSystemFolderOpener.OpenSystemFolder(AccountManager.Instance.GetCurrentDataPath());
        }

        /// <summary>
        /// Builds the same legacy path as ImportSWLegacyDesktop. The alert text depends on whether
        /// the file exists, and OK starts the legacy import of that path.
        /// </summary>
        public void CheckForTordefenDesktopFiles()
        {
            var swdDatabasePath = AccountManager.Instance.GetLegacyTordefenDesktopDirectory() +
                                  "dive_book_1.db";
            bool dbExist = File.Exists(swdDatabasePath);
            DialogManager.ShowAlert(dbExist ? ScriptLocalization.file.detected_tordefen_desktop_dives : "Did not detect Tordefen Desktop dives.", () =>
            {
                ImportFunctionLegacyDatabase(swdDatabasePath);
            }, ScriptLocalization.common.ok, ScriptLocalization.file.desktop_database_detection,
                MaterialIconHelper.GetIcon(MaterialIconEnum.DELETE), () =>
                {
                }, ScriptLocalization.common.cancel);
        }

        /// <summary>
        /// The format comes from the component on the clicked button. Albevia and DiveTordefen are
        /// sent directly; other formats first show their pre-browser dialogue with the selected
        /// ids, which continues into ExportDivesAsFormat.
        /// </summary>
        public void ExportAs(Button button)
        {
            var format = button.GetComponent<ExportFormatButtonOption>().ExportFormat;
            
            if (format == ExportFormat.Albevia)
            {
                _albeviaController.SendSelectedDivesToAlbevia();
                return;
            }

            if (format == ExportFormat.DiveTordefen)
            {
                DiveTordefenExport.ExportSelectedToDiveTordefen(_selectionState,
                    _userProfiles.GetLastActiveUser());
                return;
            }
            
            var dialogue = _exporterDialogues.GetPreBrowserDialogue(format);
            var selectedDives = _selectionState.SelectedDives;
            dialogue(selectedDives.ToArray(), () => { ExportDivesAsFormat(format); });
        }

        /// <summary>
        /// The progress dialog and the progress callback are attached only when the exporter
        /// reports that it has started. Cancelling the dialog cancels the export.
        /// </summary>
        private void ExportDivesAsFormat(ExportFormat exportFormat)
        {
            if (_selectionState.SelectedDives.Count == 0)
            {
                CommonFileDialogues.ShowNoDivesSelected();
                return;
            }

            _diveFileExporter.OnExportProcessStarted = () =>
            {
                ShowLoadingDialog(ScriptLocalization.file.export, ScriptLocalization.file.export_individual_dive_please_wait,
                    MaterialIconHelper.GetIcon(MaterialIconEnum.IMPORT_EXPORT), _diveFileExporter.CancelExport);
                _diveFileExporter.OnProgressUpdate = UpdateDialogProgress;
            };

            AppBehaviourAnalyticsTracker.RegisterUserEvent(UserActions.UA_Export, exportFormat.ToString());
            _diveFileExporter.ExportDives(exportFormat, OnExportCompleted,
                ShowExportErrorAlert);
        }

        /// <summary>
        /// Exports the whole database of the last active user, using that user's account name and
        /// database file path.
        /// </summary>
        public void ExportAsDB()
        {
            var lastActiveUserConfig = _userProfiles.GetLastActiveUser();
            ExportDatabase(lastActiveUserConfig.Config.AccountName,
                lastActiveUserConfig.Config.DatabaseFilePath);
        }

        /// <summary>
        /// The popup is kept in a local variable, so the instance HideLoadingBar never touches it.
        /// On success it closes the popup, shows the completion alert and calls the optional
        /// callback. The second callback only closes the popup. On error it shows the message and
        /// logs it.
        /// </summary>
        public static void ExportDatabase(string accountName, string databasePath, Action<string> completeExport = null)
        {
            var loadingPopup = ShowLoadingDialog(ScriptLocalization.file.export, ScriptLocalization.file.wait_while_export_database,
                MaterialIconHelper.GetIcon(MaterialIconEnum.FILE_UPLOAD), () => { }, true);
            DiveDBExporter.ExportDataBaseSpike(accountName, databasePath,
                fileNameWithPath =>
                {
                    CommonFileController.HideLoadingBar(loadingPopup);
                    ShowExportComplete(fileNameWithPath);
                    completeExport?.Invoke(fileNameWithPath);
                },
                () => { CommonFileController.HideLoadingBar(loadingPopup); },
                msg =>
                {
                    DialogManager.ShowAlert(msg,
                        ScriptLocalization.file.export_unsuccessful, null);
                    Debug.LogError("Export error: " + msg);
                });
        }

        /// <summary>
        /// With no dives selected, it shows a notice and stops before any dialog opens.
        /// </summary>
        public void ExportSelectedDivesAsDB()
        {
            if (_selectionState.SelectedDives.Count == 0)
            {
                CommonFileDialogues.ShowNoDivesSelected();
                return;
            }

            ShowLoadingDialog(ScriptLocalization.file.export_selected_dives, ScriptLocalization.file.wait_while_export_database,
                MaterialIconHelper.GetIcon(MaterialIconEnum.FILE_UPLOAD), HideLoadingBar);

            HideLoadingBar();
            _diveDBExporter.ExportSelectedDivesAsDB(
                ShowExportCompleteAlert,
                ShowFailedAlert);
        }

        /// <summary>
        /// Results with a non-empty Problem count as errors. With none, the completion alert is
        /// shown. Otherwise the message is two newlines followed by one "FileName: Problem" line
        /// per error, wrapped in an exception inside a second exception that carries the same
        /// title.
        /// </summary>
        private void OnExportCompleted(string path, DiveExportResult[] results)
        {
            HideLoadingBar();

            var errors = new List<DiveExportResult>();
            foreach (var result in results)
            {
                if (!result.Problem.IsNullOrEmpty())
                {
                    errors.Add(result);
                }
            }

            if (errors.Count <= 0)
            {
                ShowExportCompleteAlert(path);
                return;
            }

            string exportMessage = Environment.NewLine + Environment.NewLine +
                                   string.Join(Environment.NewLine,
                                       errors.Select<DiveExportResult, string>(x =>
                                           x.FileName + ": " + x.Problem));
            Exception exportException =
                new Exception(ScriptLocalization.file.export_unsuccessful + exportMessage);
            Exception e = new Exception(ScriptLocalization.file.export_unsuccessful,
                exportException);
            CommonFileDialogues.ShowErrorException(path, e);
        }

        /// <summary>
        /// A null exception gets a generic alert naming the path. Otherwise the exception is
        /// wrapped with an empty message and its original message is stored under Data["info"] for
        /// the error dialog.
        /// </summary>
        private void ShowExportErrorAlert(string fileNameWithPath, Exception exception)
        {
            HideLoadingBar();
            if (exception  == null)
            {
                DialogManager.ShowAlert(
                    string.Format(ScriptLocalization.file.f_show_export_error_alert_0, fileNameWithPath), null,
                    ScriptLocalization.common.cancel,
                    ScriptLocalization.file.export_unsuccessful,
                    MaterialIconHelper.GetIcon(MaterialIconEnum.WARNING));
            }
            else
            {
                Exception e = new Exception("", exception);
                e.Data["info"] = exception.Message;
                CommonFileDialogues.ShowErrorException(fileNameWithPath, e);
            }
        }

        private void ShowExportCompleteAlert(string fileNameWithPath)
        {
            HideLoadingBar();
            ShowExportComplete(fileNameWithPath);
        }

        /// <summary>
        /// A path with an extension is treated as a file and its parent folder is opened; for
        /// example, "C:/out/dives.uddf" opens "C:/out". A path without an extension is opened as
        /// given.
        /// </summary>
        public static void ShowExportComplete(string fileNameWithPath)
        {
            var directory = fileNameWithPath;
            if (Path.HasExtension(fileNameWithPath))
            {
                directory = Path.GetDirectoryName(fileNameWithPath);
            }

            DialogManager.ShowAlert(
                string.Format(ScriptLocalization.file.f_show_export_complete_alert_0, fileNameWithPath), null,
                ScriptLocalization.common.close, ScriptLocalization.file.export_complete,
                MaterialIconHelper.GetIcon(MaterialIconEnum.FILE_UPLOAD),
                () => { NativeSystemFolderOpener.OpenSystemFolder(directory); },
                ScriptLocalization.file.open_file_location);
        }

        /// <summary>
        /// Passes the current progress dialog along with the message to the shared failure alert.
        /// </summary>
        private void ShowFailedAlert(string message, string title)
        {
            CommonFileController.ShowFailedAlert(message, title, _loadingDialogProgress);
        }
    }
}
