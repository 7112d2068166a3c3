/*
 * Converts tank profile data to and from JSON text with Newtonsoft.Json. Failures become an empty
 * string or null, logged to the Unity console, instead of throwing.
 */
using Assets.Scripts.DiveLogs.Utils.Gases.Models;
using Castle.Core.Internal;
using Newtonsoft.Json;
using UnityEngine;

namespace Assets.Scripts.DiveLogs.Utils.Gases
{
    public static class TankProfileSerializer
    {
        /// <summary>
        /// Converts a TankProfileData to a string
        /// </summary>
        public static string ConvertTankProfileToString(TankProfileData tankProfileData)
        {
            try
            {
                return JsonConvert.SerializeObject(tankProfileData);
            }
            catch
            {
                // The exception itself is discarded, so callers only see an empty string.
                Debug.Log($"Serialization of {nameof(TankProfileData)} to string failed");
                return "";
            }
        }

        /// <summary>
        /// Convert a string to a TankProfileData.
        /// </summary>
        public static TankProfileData ConvertStringToTankProfileData(string targetString)
        {
            // Null or empty input returns null without parsing, the same result as malformed JSON.
            if (targetString.IsNullOrEmpty()) return null;

            try
            {
                return JsonConvert.DeserializeObject<TankProfileData>(targetString);
            }
            catch
            {
                Debug.Log($"Deserialization of {nameof(TankProfileData)} from string failed");
                return null;
            }
        }
    }
}
