/*
 * Static holder for app and device facts. Init fills it once, and before that the strings are null
 * and IsBeta is false.
 */
using UnityEngine;
using System;
using QuabeRix.Mediation.CommandPattern;

namespace QuabeRix.App
{
	public static class SWCApp
	{
		public static string AppVersion { get; private set; }
		public static string Player { get; private set; }
		public static string OSPlatform { get; private set; }
		public static string OSVersion { get; private set; }
		public static string DeviceUniqueIdentifier { get; private set; }
		public static bool IsBeta { get; private set; }

		public static void Init()
		{
			AppVersion = Application.version;
			OSPlatform = Environment.OSVersion.Platform.ToString();
			OSVersion = Environment.OSVersion.VersionString;
			DeviceUniqueIdentifier = Settings.DeviceUniqueIdentifier;
			// The platform enum name is lowercased and stripped of spaces and "player". For
			// example, "WindowsPlayer" becomes "windowsplayer" and then "windows", while "Android"
			// becomes "android".
			Player = Application.platform.ToString().ToLower().Replace(" ", "").Replace("player", "");
			SetBeta();
		}

		private static void SetBeta()
		{
		}
	}
}
