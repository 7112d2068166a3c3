/*
 * Holds the scene names used for loading and unloading, and builds each scene's asset path from
 * its name.
 */
using UnityEngine;

namespace Assets.Scripts.UI.Scene
{
    public class SceneNames
    {
        public const string SplashLoader = "Scene_SplashLoader";
        public const string Logic = "Scene_Logic";
 
        public const string MobileScene = "Mobile-Scene";
        public const string DesktopScene = "Desktop-Scene";
        public static string SplashPath => ScenesPath(SplashLoader);
        public static string MobilePath => ScenesPath(MobileScene);
        public static string DesktopPath => ScenesPath(DesktopScene);
        public static string LogicPath => ScenesPath(Logic);

        static string ScenesPath(string fileName)
        {
            // For Logic this gives "Assets/Scenes/Scene_Logic.unity".
            return $"Assets/Scenes/{fileName}.unity";
        }
    }
}
