/*
 * Builds an explicit broadcast Intent and sends it through the application context. The action is
 * appId plus ".ACTION_SEND", and the intent carries one string extra and FLAG_ACTIVITY_NEW_TASK.
 * Its component is built from packageId as the package and appId as the class name. Only
 * sendBroadcast is guarded, so a JNI failure while building the intent propagates to the caller.
 */
using System;
using UnityEngine;

namespace QuabeRix.App.PlatformCommunication.Android
{
    public class AndroidIntentSender
    {
        public static void SendIntent(string appId, string packageId, string key, string value)
        {
            Debug.Log("app id: " + appId + ", key: " + key + ", value: " + value);

            // The using block disposes the UnityPlayer class handle once sending finishes.
            using (var unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
            {
                var context = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity")
                    .Call<AndroidJavaObject>("getApplicationContext");

                var intent = new AndroidJavaObject("android.content.Intent");
                intent.Call<AndroidJavaObject>("setAction", appId + ".ACTION_SEND");
                intent.Call<AndroidJavaObject>("putExtra", key, value);

                // The constant is read through a throwaway Intent instance.
                var newTaskFlag = new AndroidJavaObject("android.content.Intent").GetStatic<int>("FLAG_ACTIVITY_NEW_TASK");
                intent.Call<AndroidJavaObject>("addFlags", newTaskFlag);

                // ComponentName takes (package, class), so appId doubles as the receiver's class
                // name here.
                var componentName = new AndroidJavaObject("android.content.ComponentName", packageId, appId);
                intent.Call<AndroidJavaObject>("setComponent", componentName);

                try
                {
                    context.Call("sendBroadcast", intent);
                    Debug.Log("Sent broadcast");
                }
                catch (Exception e)
                {
                    Debug.Log("Failed to send intent: " + e.Message);
                }

                Debug.Log("Complete Send intent");
            }
        }
    }
}
