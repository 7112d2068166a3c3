/*
 * Registers commands for the in-game debug console through ConsoleMethod attributes, each with a
 * console name and description. The commands enable scene objects and print build info. They write
 * logs to the persistent data folder and share or open them, share or recreate the current
 * database, and raise a fake PC connector response. They also expire or wipe the current user's
 * credentials and online data, and drive the language-cycling and screenshot tools. Commands that
 * need Main's services reach them by reflection through GetFieldInstanceFromMain, so they depend
 * on a Main object being in the scene.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using IngameDebugConsole;
using Assets.Scripts.Communication.Legacy.DeviceConnector.pc;
using Assets.Scripts.UI.DeviceCommunication;
using System.Reflection;
using Assets.Scripts.UI.Marketing;
using System.IO;
using System.Linq;
using Assets.QuabeRix.Modules.Bluetooth;
using Assets.PygmyMonkey.FileBrowser.Scripts;
using Assets.TelveTo.TELBETEC.FileBrowser;
using Assets.Scripts.Communication.Cloud;
using Assets.Scripts.Communication.Cloud.Users;
using Assets.Scripts.Persistence.LocalCache;
using Assets.Scripts.Testing.UI;
using Assets.Scripts.FileFormats.Import.DiveLogParser.Utility;
using Assets.Scripts.Profile;
using RalbeVia;
using QuabeRix.Modules.DiveComputer;
using DiveComputerPanelView = QuabeRix.Modules.DiveComputer.DiveComputerWindow.Panels.DveComputerView.DiveComputerPanelView;

namespace Assets.Scripts.Utility
{
	public class SWCConsoleCommands : MonoBehaviour
	{
		public void Start()
		{
		}

		[ConsoleMethod( "ogo", "Find and enable a GameObject in the scene")]
		public static void OpenGameObject(string objName)
		{
            // FindObjectsOfTypeAll also returns inactive objects, which is what lets this command
            // enable a hidden one. The name match is exact and case-sensitive, and only the first
            // match is activated.
            var foundObject = UnityEngine.Resources.FindObjectsOfTypeAll<Transform>().Where(x => x.name.Equals(objName)).ToList();
			if (foundObject.Count <= 0)
			{
				Debug.Log("Could not find " + objName);
				return;
			}
            foundObject[0].gameObject.SetActive(true);
		}

        [ConsoleMethod("emaildump", "Get the current log and send it via email")]
        public static void EmailDump()
        {
            // The whole console log is passed to EmailUtil with a fixed recipient and subject.
            var logs = DebugLogManager.Instance.GetAllLogs();
            EmailUtil.SendEmail("devlogs@vendor.example", "Support", logs);
        }

		[ConsoleMethod("ver", "Display the version settings")]
		public static void Version()
		{
			// Loads the asset named BuildSettings from Resources and prints its version, build
			// number and commit number.
			var buildSettings = Resources.Load<Build.BuildSettingsSO>("BuildSettings");
			Debug.Log("Version: " + buildSettings.Version);
			Debug.Log("BuildNum: " + buildSettings.BuildNumber);
			Debug.Log("CommitNum: " + buildSettings.CommitNumber);
		}

	    [ConsoleMethod("sharefulllog", "Share the full debug log")]
	    public static void ShareFullLog()
	    {
	        // Writes the full console log to FullLog.txt in the persistent data folder, then
	        // passes that path to NativeSystemFolderOpener.
	        var path = string.Format("{0}{1}FullLog.txt",Application.persistentDataPath,Path.DirectorySeparatorChar);
	        File.WriteAllText(path, DebugLogManager.Instance.GetAllLogs());
	        ShareLogOnDesktop(path);
        }

        private static void ShareLogOnMobile(string path)
        {
            var nshare = new NativeShare();
            nshare.AddFile(path);
            nshare.SetSubject("Full Debugging log").SetTitle("Pick an app to share with.");
            nshare.Share();
        }

		private static void ShareLogOnDesktop(string path)
		{
            NativeSystemFolderOpener.OpenSystemFolder(path);
		}

		[ConsoleMethod("sharelogsn", "Share the last n functions in the debug log")]
		public static void ShareLogsNum(int numFunctions = 10)
		{
			// The log is split into sections wherever three newlines appear in a row. The command
			// keeps the last numFunctions sections and writes them to AppLogs.txt.
			var path = string.Format("{0}{1}AppLogs.txt", Application.persistentDataPath, Path.DirectorySeparatorChar);
			var logs = DebugLogManager.Instance.GetAllLogs();
			// After trimming, the last character is never a newline, so the lookahead below never
			// reads past the end of the string.
			logs = logs.TrimEnd('\n');
			var stringToSearchFor = new string('\n', 3);
			// Find the index of each '\n\n\n'
			List<int> indxOfNewFunctions = new List<int>();
			// A run of four newlines matches twice, at its first and second characters.
			for (int i = 0; i < logs.Length; i++)
			{
				if (logs[i] == stringToSearchFor[0])
				{
					var foundIndex = true;
					for (int j = 1; j < stringToSearchFor.Length; j++)
					{
						if (logs[i + j] == stringToSearchFor[j])
							continue;
						else
						{
							foundIndex = false;
							break;
						}
					}
					if (foundIndex)
						indxOfNewFunctions.Add(i);
				}
			}
			var index = 0;
			// With 15 markers and numFunctions of 10, index is marker 5, which leaves the last 10
			// sections. With fewer markers than requested, or numFunctions of zero or less, output
			// starts at the first marker. With no markers at all, the whole log is kept.
			if (numFunctions > 0 && indxOfNewFunctions.Count >= numFunctions)
			{
				index = indxOfNewFunctions[indxOfNewFunctions.Count - numFunctions];
			}
			else if (indxOfNewFunctions.Count > 0)
			{
				index = indxOfNewFunctions[0];
			}
			Debug.Log(string.Format("Index: {0} LogLength: {1}", index, logs.Length) );
			try
			{
				logs = logs.Substring(index);
			}
			catch (Exception e)
			{
				Debug.Log(string.Format("Error: {0} LogLength: {1} Index: {2}", e.Message, logs.Length, index));
			}
			
			File.WriteAllText(path, logs);
			ShareLogOnDesktop(path);
		}

		[ConsoleMethod("sharelogs", "Share the last n functions in the debug log, default 10")]
		public static void ShareLogs()
		{
			// Same as sharelogsn with its default of 10 sections.
			ShareLogsNum(10);
		}

        [ConsoleMethod("sharebtlog", "Share the bluetooth session log")]
        public static void ShareBtLog()
        {
            // Writes the session log from the scene's MobilePlatformUiController to SessionLog.txt
            // and hands that file to the native share sheet.
            var main = GameObject.FindObjectOfType<MobilePlatformUiController>();
	        File.WriteAllText(
		        string.Format("{0}{1}SessionLog.txt", Application.persistentDataPath, Path.DirectorySeparatorChar),
		        main.GetDebugLog());

	        var nshare = new NativeShare();
	        nshare.AddFile(string.Format("{0}{1}SessionLog.txt", Application.persistentDataPath,Path.DirectorySeparatorChar));
            nshare.SetSubject("Bluetooth Session log").SetTitle("Pick an app to share with.");
            nshare.Share();
        }

		[ConsoleMethod("savelogs", "Save the debug logs")]
		public static void SaveLogs()
		{
			var main = GameObject.FindObjectOfType<MobilePlatformUiController>();
			// Writes both the full console log and the session log to the persistent data folder,
			// overwriting earlier copies, without sharing them.
			File.WriteAllText(
				string.Format("{0}{1}FullLog.txt", Application.persistentDataPath, Path.DirectorySeparatorChar),
				DebugLogManager.Instance.GetAllLogs());
			File.WriteAllText(
				string.Format("{0}{1}SessionLog.txt", Application.persistentDataPath, Path.DirectorySeparatorChar),
				main.GetDebugLog());

			LogManager.Trace("Saved the logs to this directory: " + Application.persistentDataPath);


        }

        [ConsoleMethod("sharedb", "Share the DB file")]
        public static void ShareDB()
        {
            var nshare = new NativeShare();
            var dbPath = AccountManager.Instance.GetCurrentDataPath();
            // The database file is taken from the current account's data folder, with the name
            // given by ProfileDirectory.DATABASE_FILE_NAME.
            var dbSource = string.Format("{0}{1}{2}", dbPath, Path.DirectorySeparatorChar, ProfileDirectory.DATABASE_FILE_NAME);
            nshare.AddFile(dbSource);
            nshare.SetSubject("Database").SetTitle("Pick an app to share with.");
            nshare.Share();
        }

		[ConsoleMethod("PCCResponse", "Trigger a PCConnector Response in standardHandler")]
		public static void TriggerPCConnectorResponse(int errorCode)
		{
			var pcConnector = PCConnector.instance;
			// standardHandler is non-public, so it is found by reflection and invoked with the
			// given code and a generated message.
			var method = pcConnector.GetType().GetMethod("standardHandler",BindingFlags.Instance | BindingFlags.NonPublic);
			method.Invoke(pcConnector,new object[]{errorCode, String.Format("Triggered a fake {0} error", errorCode)});
		}

        [ConsoleMethod("lockai", "Lock Ai if DC Connected and feature available")]
	    public static void LockAi()
	    {
            var dc = GameObject.FindObjectOfType<DiveComputerPanelView>();
            dc.LockAi();
	    }

        [ConsoleMethod("clearlanguage", "Clears the cure current language setting")]
        public static void ClearLanguageSettings()
        {
            // Removes only the stored language preference key.
            PlayerPrefs.DeleteKey("I2 Language");
        }

        [ConsoleMethod("wipesettings", "Clears all unity player pref settings")]
        public static void WipeAllPlayerPrefs()
        {
            // This also removes the saved emails and auth tokens that UserProfiles and
            // ProfileModelFactory read.
            PlayerPrefs.DeleteAll();
        }

        [ConsoleMethod("startlangcycle", "Cycle language at 3 seconds")]
        public static void StartLanguageCycle()
        {
            // The parameterless console command delegates to the timed overload with 3 seconds.
            StartLanguageCycle(3);
        }

        [ConsoleMethod("startlangcyclet", "Cycle language with seconds")]
        public static void StartLanguageCycle(int seconds = 3)
        {
            LocalizationSpyUi.StartLanguageCycle(seconds);
        }

        [ConsoleMethod("stoplangcycle", "Stops Cycle langauge")]
        public static void StopLanguageCycle()
        {
            LocalizationSpyUi.StopLanguageCycle();
        }

        [ConsoleMethod("showspy", "Show Localization Spy")]
        public static void ShowLocalizationSpy()
        {
            LocalizationSpyUi.ShowLangWindow();
        }

		[ConsoleMethod("showscreenshotter", "Show the screen shotter tool")]
		public static void ShowScreentShotter()
		{
			ScreenShotter.ShowUi();
		}

		[ConsoleMethod("expireuser", "Force expire the current user credentials")]
		public static void ExpireUserCredentials()
		{
			// Replaces the token with a placeholder and backdates the temporary credentials'
			// expiration to DateTime.MinValue. The profile itself is left in place.
			var lastUsedUser = GetFieldInstanceFromMain<UserAccounts>().GetLastActiveUser();
			lastUsedUser.Token = "INVALIDATE";

			if (lastUsedUser.TemporaryCredentials != null)
			{
				lastUsedUser.TemporaryCredentials.Expiration = DateTime.MinValue;
			}
		}

		[ConsoleMethod("btlogs", "Set BT Log Level( currently 0 off, 1 on), default 0")]
		public static void EnableBTLogging(int level = -1)
		{
			var btModule = GameObject.FindObjectOfType<DiveComputerModule>();
			btModule.DisableLoggers();
			// The default of -1 only turns the loggers off; any level of zero or more turns them
			// back on at that level.
			if (level >= 0)
			{
				btModule.EnableLoggers();
				btModule.SetLogLevel(level);
			}
		}

        [ConsoleMethod("resetdb", "Delete and create a new local DB. May not clear out the session Dive Computer. Reset device or re-login account.")]
        public static void ResetCurrentUserDB()
        {
            ILocalCache cache = GetFieldInstanceFromMain<ILocalCache>();
            var dataService = cache.GetActiveDataService();
            // The path is read before the connection is closed, and the connection is closed
            // before the file is deleted, so the file is not held open during the delete.
            var dbPath = dataService.Connection.DatabasePath;
            dataService.CloseConnection();
            File.Delete(dbPath);
            // Main's shared connection, which the cache's service and the other stores hold, opens the new file.
            GetFieldInstanceFromMain<global::QuabeRix.Neptune.NSQLLite.SQLiteConnectionReference>().Open();
            // Brings the new empty file up to the minimum schema version, then registers the same
            // service with the cache again.
            dataService.UpdateDbToMinVersion();
            cache.UseThisDataService(dataService);
        }

        [ConsoleMethod("wipeonlinedata", "Wipe Online account data")]
        public static void WipeOnlineData()
        {
            var currentUser = GetFieldInstanceFromMain<UserAccounts>().GetLastActiveUser();
            // Deletes the current user's online data using that user's stored credentials; the
            // success and failure results are only traced.
            CloudService.DeleteUserData(currentUser.IdentityId, currentUser.Username,
                                currentUser.Token, currentUser.TemporaryCredentials,
                                (success) => { LogManager.Trace(success); },
                                (fail) => { LogManager.Trace(fail); });

        }

        public static T GetFieldInstanceFromMain<T>()
        {
            // Looks only at fields declared on Main's own runtime type, instance fields of any
            // visibility, and picks the first whose type is exactly T. A field whose type merely
            // derives from or implements T does not match.
            var type = typeof(T);
            var findObjectOfType = UnityEngine.Object.FindObjectOfType<Main>();
            var instance = (T)(findObjectOfType
	            .GetType().GetFields(BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.DeclaredOnly)
	            .FirstOrDefault(x => x.FieldType == type))?.GetValue(findObjectOfType);

            // if the instance is null an object is not being stored as a field in Main, and assigned into Main's base classes 
            // or referenced through Main's literal base classes' properties.
            // Do not add to any script derived from Main or Mobile Main
            if (instance == null)
            {
                Debug.Log("Unable to find " + type.Name + " in either Desktop/Mobile main");
            }

			return instance;
        }
	}
}
