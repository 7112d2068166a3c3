/*
 * Wraps a Java Intent object and forwards each getter to the Java method of the same name through
 * a JNI Call. The typed extra getters pass the caller's default, which Android returns when the
 * extra is absent. GetData comes in two forms: one returns the raw Java object, and the generic
 * one lets the caller pick the marshalled return type. A null intent makes every getter throw
 * NullReferenceException.
 */
using UnityEngine;

namespace QuabeRix.App.PlatformCommunication.Android
{
    public class AndroidIntent
    {
        private AndroidJavaObject intent;

        public AndroidIntent(AndroidJavaObject intent)
        {
            this.intent = intent;
        }

        public string GetAction()
        {
            return intent.Call<string>("getAction");
        }

        public AndroidJavaObject GetData()
        {
            return intent.Call<AndroidJavaObject>("getData");
        }

        public T GetData<T>()
        {
            return intent.Call<T>("getData");
        }

        public string GetStringExtra(string name)
        {
            return intent.Call<string>("getStringExtra", name);
        }

        public int GetIntExtra(string name, int defaultValue)
        {
            return intent.Call<int>("getIntExtra", name, defaultValue);
        }

        public bool GetBooleanExtra(string name, bool defaultValue)
        {
            return intent.Call<bool>("getBooleanExtra", name, defaultValue);
        }

        public float GetFloatExtra(string name, float defaultValue)
        {
            return intent.Call<float>("getFloatExtra", name, defaultValue);
        }

        public double GetDoubleExtra(string name, double defaultValue)
        {
            return intent.Call<double>("getDoubleExtra", name, defaultValue);
        }

        public long GetLongExtra(string name, long defaultValue)
        {
            return intent.Call<long>("getLongExtra", name, defaultValue);
        }
    }
}
