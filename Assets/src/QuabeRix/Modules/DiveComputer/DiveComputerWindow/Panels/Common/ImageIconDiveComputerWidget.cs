/*
 * Shows a dive computer image chosen by model name, after the name is reduced to characters usable
 * as an icon key.
 */
using System;
using System.Text.RegularExpressions;
using Assets.QuabeRix.Modules.CommonTools.Ui;
using UnityEngine;

namespace QuabeRix.Modules.DiveComputer.DiveComputerWindow.Panels.Common
{
    public class ImageIconDiveComputerWidget : MonoBehaviour
    {
        [SerializeField]
        private IconLibImageWidget _imageWidget;

        public void SetDiveComputerByModelName(string modelName)
        {
            var cleanedModelName = CleanInput(modelName);
            _imageWidget.Set(cleanedModelName);
        }

        private static string CleanInput(string strIn)
        {
            // Null or empty names give an empty key without reaching the regex.
            if (string.IsNullOrEmpty(strIn))
            {
                return string.Empty;
            }

            try
            {
                // Keeps only word characters, dots, at signs and hyphens, so "Model X-2 (v1)"
                // becomes "ModelX-2v1". The 1.5 second limit caps how long the match may run.
                return Regex.Replace(strIn, @"[^\w\.@-]", string.Empty, RegexOptions.None, TimeSpan.FromSeconds(1.5));
            }
            // If we timeout when replacing invalid characters, 
            // we should return Empty.
            catch (Exception e) when (e is RegexMatchTimeoutException)
            {
                return string.Empty;
            }
        }
    }
}
