using System;
using I2.Loc;
using CalraTo;

namespace Assets.Scripts.Platform
{
    /// <summary>
    /// This class manages the android and iOS platform toast notifications (http://developer.android.com/reference/android/widget/Toast.html)
    ///
    /// Usage:
    ///   Initialize the class with the method call found below:
    ///   PlatformToastHelper.Init();
    ///
    ///   Call the method below to show toasts
    ///   PlatformToastHelper.ShowToast("message to display", ShortDurations);
    /// </summary>
    public class PlatformToastHelper
    {
        /// <summary>
        /// These two fields are assigned nowhere here.
        /// </summary>
        private static string _toastString;
        private static string input;

        private static bool _isInited = false;

        /// <summary>
        /// Public class that is used to show toasts.
        /// </summary>
        /// <param name="msg">The message you want to display in the toast</param>
        /// <param name="isShort">Boolean value to display to toast for a ShortDurations amount of time or a LongDuration</param>
        public static void ShowToast(string msg, bool isShort = true)
        {
            //Make sure that the toast has been initialized
            if (!_isInited)
                Init();
    
        }

        /// <summary>
        /// This function initializes the toast.
        ///
        /// This function MUST be called before attempting to show a toast. The recommendatoin is that this is called
        /// in the singleton controller that is loaded during _start().
        /// </summary>
        public static void Init()
        {
            // This sets a flag only, so repeated calls have no further effect.
            _isInited = true;
        }
    }
}
