/*
 * Keeps a user text-size factor, saved in PlayerPrefs, and derives ScreenDPIPref from that factor
 * and the device's Screen.dpi. InitializeDPI loads the saved factor, or uses the first preset if
 * none is saved. Presets, increment and decrement all pass through SetPreNormalizedScreenDPI,
 * which clamps the factor and calls UpdateScreenDPI; that method saves the factor, recomputes
 * ScreenDPIPref and raises DpiChanged. ScreenDPIPref stays 0 until one of these runs.
 */
using System;
using System.Linq;
using UnityEngine;

namespace Assets.Scripts
{
    public static class DPISettings
    {
        public static Action DpiChanged;
        public static float ScreenDPIPref { get; private set; }

        // normalized value for font scaling only, when saved to playerprefs
        private static float _preNormalizedDPI;
        private static readonly float[] _presetScreenDPIs = new float[] { 0.65f, 0.55f, 0.80f, 0.95f };
        private static readonly float DPIStep = 0.05f;
        private const string TEXT_SIZE_KEY = "UserTextSizePref";

        public static void InitializeDPI()
        {
            if (PlayerPrefs.HasKey(TEXT_SIZE_KEY))
            {
                SetPreNormalizedScreenDPI(GetSizeKey());
            }
            else
            {
                SetPreNormalizedScreenDPI(_presetScreenDPIs[0]);
            }
        }

        private static float GetSizeKey()
        {
            float preferenceNormalizedValue = PlayerPrefs.GetFloat(TEXT_SIZE_KEY);
            // Was enum value previously stored in prefs? if so go small
            if (preferenceNormalizedValue < 0.4)
            {
                preferenceNormalizedValue = _presetScreenDPIs[0];
            }
            return  preferenceNormalizedValue;
        }

        private static void SetPreNormalizedScreenDPI(float value)
        {
            // The clamp keeps the factor between 0.4 and 5, so a decrement at 0.40 stays at 0.40.
            _preNormalizedDPI = Mathf.Clamp(value, 0.4f, 5);
            UpdateScreenDPI();
        }

        public static void UpdateScreenDPI()
        {
            PlayerPrefs.SetFloat(TEXT_SIZE_KEY, _preNormalizedDPI);
            // eq =~ screen dpi / 100
            ScreenDPIPref = _preNormalizedDPI * (Screen.dpi/100);
            DpiChanged?.Invoke();
        }

        public static void SetScreenDPIFromPreset(int index)
        {
            // An index at or past the end falls back to 0.65, the same value as preset 0.
            SetPreNormalizedScreenDPI(index < _presetScreenDPIs.Length ? _presetScreenDPIs[index] : 0.65f);
        }

        public static int GetDPIIndexForRadioButton()
        {
            // This is an exact float match, so a factor reached by stepping, such as 0.65 + 0.05,
            // may match no preset and return 0.
            return _presetScreenDPIs.Contains(_preNormalizedDPI) ? Array.IndexOf(_presetScreenDPIs, _preNormalizedDPI) : 0;
        }

        public static void IncrementDPI()
        {
            SetPreNormalizedScreenDPI(_preNormalizedDPI + DPIStep);
        }
        public static void DecrementDPI()
        {
            SetPreNormalizedScreenDPI(_preNormalizedDPI - DPIStep);
        }
    }
}
