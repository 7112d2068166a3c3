/*
 * Drives an Android background scanner Java object through JNI, using only static methods. Each
 * public method fetches the scanner again from a static Java accessor and returns silently if that
 * fails. It then attaches the current thread to the JVM and invokes one Java method: start
 * scanning, unregister the receiver, or set a device ID with a start time.
 */
using QuabeRix.Modules.DiveComputer.DeviceCommunication.Helpers;
using Assets.Scripts.Communication.DeviceCommunication.Helpers;
using UnityEngine;
using CalraTo;

namespace QuabeRix.Modules.DiveComputer.DeviceCommunication.BackgroundService.AndroidService
{
    public class AndroidBackgroundCommunicator
    {
        private static AndroidJavaObject _communicator;

        private AndroidBackgroundCommunicator()
        {
            _communicator = GetDeviceCommunicator();
        }

        /// <summary>
        /// Attaches the calling thread, creates an instance of the scanner Java class and calls its
        /// static accessor. Any exception is logged and becomes null, which every caller treats as
        /// a reason to do nothing.
        /// </summary>
        private static AndroidJavaObject GetDeviceCommunicator()
        {
            AndroidJniHelpers.Debug_HandleResult_AttachCurrentThread(AndroidJNI.AttachCurrentThread());
            try
            {
                var javaClass = new AndroidJavaObject("com.shearwater.swc.backgroundServices.BackgroundScanner");
                return javaClass.CallStatic<AndroidJavaObject>("getBackgroundScan");
            }
            catch (System.Exception e)
            {
                LogManager.Trace("Exception when instantiating communicator. " + e.ToString(), LogManager.LOGLEVEL.EXCEPTION);
            }

            return null;
        }

        public static void StartBackgroundService()
        {
            AndroidJavaObject communicator = GetDeviceCommunicator();
            if (communicator == null)
            {
                return;
            }

            // The thread is attached again right before the Java call, so the call is made from an
            // attached thread even though the lookup already attached it.
            AndroidJniHelpers.Debug_HandleResult_AttachCurrentThread(AndroidJNI.AttachCurrentThread());
            communicator.Call("StartScan");
        }

        public static void StopBackgroundService()
        {
            AndroidJavaObject communicator = GetDeviceCommunicator();
            if (communicator == null)
            {
                return;
            }

            AndroidJniHelpers.Debug_HandleResult_AttachCurrentThread(AndroidJNI.AttachCurrentThread());
            communicator.Call("UnregisterReceiver");
        }

        public static void SetDeviceIdWithStartTime(string deviceId, long startTime)
        {
            AndroidJavaObject communicator = GetDeviceCommunicator();
            if (communicator == null)
            {
                return;
            }

            AndroidJniHelpers.Debug_HandleResult_AttachCurrentThread(AndroidJNI.AttachCurrentThread());
            // The Java method receives the device ID string and the start time as a long, in that
            // order.
            communicator.Call("setDevice", deviceId, startTime);
        }
    }
}
