/*
 * Implements key-repeat timing: a held key first fires again after 0.5 s, then every 0.05 s. The
 * ref flag records that repeating has begun, and the caller resets it on release.
 */
using System;

namespace Assets.Scripts.UI.GUI.Desktop
{
    public static class KeyboardUtilities
    {
        public const float KeystrokeRepeatTime = 0.05f;
        public const float KeyboardDelayBeforeRepeating = 0.5f;
        public static bool IsKeystrokeDelayPassed(DateTime now, DateTime lastNavigation, ref bool isRepeatingNavigationKeyPress)
        {
            var timeElapsed = (now - lastNavigation).TotalSeconds;

            if(isRepeatingNavigationKeyPress && timeElapsed >= KeystrokeRepeatTime)
            {
                return true;
            }

            if (timeElapsed >= KeyboardDelayBeforeRepeating)
            {
                isRepeatingNavigationKeyPress = true;
                return true;
            }

            return false;
        }
    }
}
