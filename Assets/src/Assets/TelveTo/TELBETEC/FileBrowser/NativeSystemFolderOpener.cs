using System;
using UnityEngine;

namespace Assets.TelveTo.TELBETEC.FileBrowser
{
    public class NativeSystemFolderOpener
    {
        /// <summary>
        /// Windows uses the explorer variant below. Every other platform goes to the macOS
        /// "open" path.
        /// </summary>
        public static void OpenSystemFolder(string path)
        {
            if (Application.platform == RuntimePlatform.WindowsPlayer || Application.platform == RuntimePlatform.WindowsEditor)
            {
                OpenInWin(path);
            }
            else
            {
                OpenInMac(path);
            }
        }
        
        /// <summary>
        /// async void, so callers cannot await it or observe failures. Errors are reported only
        /// through the alert dialog and the log.
        /// </summary>
        private static async void OpenInMac(string path) 
        {
            bool openInsidesOfFolder = false;
            // Try mac
            string macPath = path.Replace("\\", "/");
            // An existing directory is opened to show its contents. Anything else is passed with
            // -R, so the enclosing folder is shown with the item selected.
            if (System.IO.Directory.Exists(macPath)) 
            {
                openInsidesOfFolder = true;
            }
 
            // We need to append a \" at the front or the open command
            // will fail on directories with spaces
            if (!macPath.StartsWith("\""))
            {
                // Quotes are added only where missing, so a path that is already quoted does not
                // get doubled quotes.
                macPath = "\"" + macPath;
            }
 
            // And we also need to append a \" at the end or the open
            // command will fail for the same reason :P
            if (!macPath.EndsWith("\""))
            {
                macPath = macPath + "\"";
            }
 
            // Fullpath with quotes inside for the mac version.
            string mfullPath = (openInsidesOfFolder ? "" : "-R ") + macPath;
 
            // Process.Start throws if "open" cannot be launched. The catch below turns that into
            // the same alert as a non-zero exit code.
            try
            {
                // Launch the file explorer
                System.Diagnostics.Process process = System.Diagnostics.Process.Start("open", mfullPath);
 
                // Wait 3s... that should be enough to get anything done right?
                await System.Threading.Tasks.Task.Run(async () => {
                    // The blocking Wait runs on a pool thread, so the caller's thread is not
                    // stalled during the 3 second pause.
                    System.Threading.Tasks.Task.Delay(3000).Wait();
                });
 
                // Check to see if there was an error opening the file
                if (process.HasExited && process.ExitCode != 0)
                {
                    // The exit code is only checked if the process has finished within 3 seconds.
                    // A process that is still running is never reported.
                    DisplayErrorDialog("Error opening: " + path, "Error");
                    Debug.LogError("Error code: " + process.ExitCode);
                }
                
            }
            catch (Exception ex)
            {
                // There was an error launching the window
                DisplayErrorDialog("Error opening: " + path, "Error");
                Debug.LogError("Error opening file: " + ex.Message);
                Debug.LogError("File error stacktrace: " + ex.StackTrace);
            }
        }
 
        /// <summary>
        /// Opens the destination folder in the Windows explorer and selects the given file.
        /// </summary>
        private static async void OpenInWin(string path) 
        {
            // Forward slashes are turned into backslashes so paths built with '/' are accepted by
            // explorer.exe.
            bool openInsidesOfFolder = false;
            // Supports mac paths
            string winPath = path.Replace("/", "\\");
 
            // Do we need to open the insides of the folder?
            if (System.IO.Directory.Exists(winPath)) 
            {
                openInsidesOfFolder = true;
            }
 
            try
            {
                // /root opens the directory itself. /select opens the parent folder with the file
                // highlighted.
                System.Diagnostics.Process process = System.Diagnostics.Process.Start("explorer.exe", (openInsidesOfFolder ? "/root," : "/select,") + winPath);
 
                // Wait 3s... that should be enough to get anything done right?
                await System.Threading.Tasks.Task.Run(async () => {
                    System.Threading.Tasks.Task.Delay(3000).Wait();
                });
 
                // Check to see if there was an error opening the file
                if (process.HasExited && process.ExitCode != 0 && process.ExitCode != 1)
                {
                    // Exit code 1 is treated like success here, as well as 0.
                    DisplayErrorDialog("Error opening: " + path, "Error");
                    Debug.LogError("Error code: " + process.ExitCode);
                }
            }
            catch (Exception err)
            {
                DisplayErrorDialog("Error opening: " + path + "\n\n" + err.Message, "Error");
            }
        }
 
        /// <summary>
        /// Displays an error dialog with the given message and title.
        /// </summary>
        private static void DisplayErrorDialog(string messageBody, string titleText)
        {
            // A shared alert helper for both platform paths. The null argument is passed as the
            // dialog's last parameter.
            MaterialUI.DialogManager.ShowAlert(
                messageBody,
                titleText,
                null);
        }
    }
}
