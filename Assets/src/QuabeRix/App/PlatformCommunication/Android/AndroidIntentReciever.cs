/*
 * Fetches the Intent that started Unity's current activity and wraps it.
 */
using System;
using UnityEngine;

namespace QuabeRix.App.PlatformCommunication.Android
{
    public static class AndroidIntentReciever
    {
        public static AndroidIntent GetIntent()
        {
            try
            {
                var unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
                var activity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
                return new AndroidIntent(activity.Call<AndroidJavaObject>("getIntent"));
            }
            catch (Exception)
            {
                // Any exception from the JNI lookups is swallowed, so callers must handle a null
                // result.
                return null;
            }
        }
    }
}
