/*
 * Tracks which app version's release notes the user last examined, stored as plain text in a file
 * under persistentDataPath named after the key constant. HasUserLookedAtWhatsNew compares that
 * text with Application.version by exact string equality, so "1.2" and "1.2.0" differ. A missing
 * or empty file reads as "0.0.0". Clear deletes the file, so the check fails again unless the
 * version is literally "0.0.0".
 */
using System;
using System.IO;
using UnityEngine;

namespace QuabeRix.App.SWAppVersion
{
    public static class SWCVersion
    {
        private const string PREF_LAST_VERSION_USER_WHATSNEW = "LastSWCVersion";
        private const string PREF_LAST_VERSION_INTERNAL_UPDATE = "LastSWCVersionInternalUpdate";

        public static string Version
        {
            get
            {
				return Application.version;
            }
        }

        public static bool HasUserLookedAtWhatsNew
        {
            get
            {
                return (LastUserInfoExaminedVersion == Application.version);
            }
        }

        public static string LastUserInfoExaminedVersion
        {
            get
            {
                string version = ReadAllTextOrEmpty(Path.Combine(Application.persistentDataPath, PREF_LAST_VERSION_USER_WHATSNEW));
                // The content is not trimmed, so a trailing newline in the file makes the
                // comparison fail.
                if (!String.IsNullOrEmpty(version))
                    return version;
                else
                    return "0.0.0";
            }

            set
            {
                File.WriteAllText(Path.Combine(Application.persistentDataPath, PREF_LAST_VERSION_USER_WHATSNEW), value);
            }
        }

        public static void Clear()
        {
            try
            {
                // File.Delete does not throw for a missing file, and any other failure is
                // swallowed.
                File.Delete(Path.Combine(Application.persistentDataPath, PREF_LAST_VERSION_USER_WHATSNEW));
            }
            catch (Exception)
            {
                //no logging as swc version is referenced at start in unity and logging is not initialized yet!
            }
        }

        private static string ReadAllTextOrEmpty(string path)
        {
            string fileContent;
            try
            {
                // Only a missing file maps to empty text; a missing directory or an access error
                // still throws to the caller.
                fileContent = File.ReadAllText(path);
            }
            catch (FileNotFoundException)
            {
                fileContent = String.Empty;
            }

            return fileContent;
        }
    }
}
