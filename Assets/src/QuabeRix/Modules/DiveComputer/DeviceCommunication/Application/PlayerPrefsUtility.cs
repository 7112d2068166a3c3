using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace QuabeRix.Modules.DiveComputer.DeviceCommunication.Application
{
    /// <summary>
    /// A list of strings kept in one PlayerPrefs string, its items joined by a separator.
    /// </summary>
    public static class PlayerPrefsUtility
    {
        public static List<string> GetList(string key, char separator)
        {
            var stored = PlayerPrefs.GetString(key, string.Empty);
            return stored.Split(separator).Where(item => item.Length > 0).ToList();
        }

        public static void SetList(string key, List<string> items, char separator)
        {
            PlayerPrefs.SetString(key, string.Join(separator.ToString(), items));
        }
    }
}
