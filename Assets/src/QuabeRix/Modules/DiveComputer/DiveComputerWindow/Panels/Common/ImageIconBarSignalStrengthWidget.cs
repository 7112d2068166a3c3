/*
 * Shows a signal strength icon. A raw strength reading is first sorted into a level, and that
 * level's text is then the key for both the icon and, when a colour list is set, the icon's tint.
 */
using Assets.Scripts.Graph.Styles.Scriptables;
using Assets.QuabeRix.Modules.CommonTools.Ui;
using UnityEngine;
using UnityEngine.UI;

namespace QuabeRix.Modules.DiveComputer.DiveComputerWindow.Panels.Common
{
    public class ImageIconBarSignalStrengthWidget : MonoBehaviour
    {
        private static readonly int[] _strengthLevelArray = { -90, -70, -50, 00 };

        [SerializeField]
        private IconLibImageWidget _signalStrengthIcon;

        [SerializeField]
        private KeyColourList _colourLevels;

        /// <summary>
        /// The level is used as text, so 3 becomes the key "3" for both the icon and the colour
        /// lookup. Without a colour list, the image keeps its current colour.
        /// </summary>
        public void SetSignalIconLevel(int level)
        {
            _signalStrengthIcon.Set(level.ToString());
            if (_colourLevels != null)
            {
                var colour = _colourLevels.GetColour(level.ToString());
                _signalStrengthIcon.Image.color = colour;
            }
        }

        public void SetSignalIconStrength(int signalStrength)
        {
            var level = StrengthConvert(signalStrength);
            SetSignalIconLevel(level);
        }

        private static int StrengthConvert(int signalStrength)
        {
            // Zero is checked first and maps to level 0. Without this check it would pass the >
            // -50 test and show as the strongest level, 4.
            if (signalStrength == 0)
            {
                return 0;
            }

            // Bands are tested from strongest to weakest. For example, -60 fails > -50 but passes
            // > -70, which gives level 3.
            if (signalStrength > -50)
            {
                return 4;
            }

            if (signalStrength > -70)
            {
                return 3;
            }

            if (signalStrength > -90)
            {
                return 2;
            }

            if (signalStrength > -100)
            {
                return 1;
            }

            if (signalStrength > -1000)
            {
                return 0;
            }

            return 1;
        }
    }
}
