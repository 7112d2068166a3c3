using UnityEngine;

namespace Assets.QuabeRix.Modules.Analytics.AppBehaviour.Firebase.PluginUtils
{
    static class FBPluginUtil
    {
        public static bool ShouldUseFirebaseMobilePlugin()
        {
#if !UNITY_EDITOR && (UNITY_ANDROID || UNITY_IOS)
            return true;
#else
            return false;
#endif
        }
    }
}
