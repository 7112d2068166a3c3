/*
 * Forces the screen into landscape and later restores the orientation saved on entry, keeping that
 * value and a landscape flag in static state. SetLandscapeMode must come before
 * ReturnFromLandscapeMode; otherwise the restore uses the field's default value. While landscape
 * is active, repeated calls to CheckForLandscapeTypeShift switch between the two landscape
 * orientations to follow the device, and each switch raises LandscapeOrientationUpdated.
 */
using System;
using UnityEngine;

namespace Assets.QuabeRix.TELBETEC.Helpers
{
    public static class MobileOrientationSetter
    {
        private static ScreenOrientation _entranceOrientation;
        private static bool _landscapeActive;
        public static event System.Action LandscapeOrientationUpdated;

        public static void SetLandscapeMode()
        {
            // Calling this twice without returning in between saves LandscapeLeft as the entrance
            // orientation.
            _entranceOrientation = Screen.orientation;

            // Only reliable works for LandscapeLeft
            Screen.orientation = ScreenOrientation.LandscapeLeft;
            _landscapeActive = true;
        }

        public static void ReturnFromLandscapeMode()
        {
            _landscapeActive = false;
            Screen.orientation = _entranceOrientation;
        }

        public static void CheckForLandscapeTypeShift()
        {
            if (!_landscapeActive) return;
            
            AdaptToUserLandscapePreference();
        }

        private static void AdaptToUserLandscapePreference()
        {
            var deviceOrientation = Input.deviceOrientation;
            
            // Device is upside down
            if (deviceOrientation == DeviceOrientation.LandscapeRight && 
                Screen.orientation == ScreenOrientation.LandscapeLeft)
            {
                Screen.orientation = ScreenOrientation.LandscapeRight;
                LandscapeOrientationUpdated?.Invoke();
            }
            
            // Device is right side up
            else 
            if (deviceOrientation == DeviceOrientation.LandscapeLeft &&
                Screen.orientation != ScreenOrientation.LandscapeLeft) 
            {
                // The event fires only when the screen orientation actually changes.
                Screen.orientation = ScreenOrientation.LandscapeLeft;
                LandscapeOrientationUpdated?.Invoke();
            }
        }
    }
}
