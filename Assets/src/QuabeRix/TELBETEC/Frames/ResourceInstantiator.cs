using System.Collections.Generic;
using UnityEngine;

namespace QuabeRix.TELBETEC.Frames
{
    /// <summary>
    /// Loads and instantiates resources from a specified path.
    /// </summary>
    public class ResourceInstantiator
    {
        /// <summary>
        /// A dictionary of loaded resources, this reduces the number of loading operations
        /// and connects the resource path to the instantiated game object.
        /// </summary>
        static readonly Dictionary<string, MonoBehaviour> ResourceDict = new Dictionary<string, MonoBehaviour>();

        /// <summary>
        /// Returns null instead of throwing when the resource cannot be loaded.
        /// </summary>
        public static GameObject Load(string resourcePath, Transform parentTransform = null)
        {
            if (TryLoad(resourcePath, out GameObject go, parentTransform))
            {
                return go;
            }

            return null;
        }

        public static bool TryLoad(string resourcePath, out GameObject gameObject, Transform targetParent = null)
        {
            gameObject = null;
            // Nothing here ever adds to ResourceDict, so every call goes through Resources.Load.
            Object loadedResource = ResourceDict.ContainsKey(resourcePath)
                ? ResourceDict[resourcePath]
                : Resources.Load(resourcePath);
            if (loadedResource == null)
            {
                CalraTo.LogManager.Trace(
                    "ResourceInstantiator.TryLoad: Could not load resource " + resourcePath,
                    CalraTo.LogManager.LOGLEVEL.ERROR);
                return false;
            }

            // The cast throws if the loaded asset is not a GameObject, for example a texture
            // stored at the same path.
            gameObject = targetParent == null
                ? (GameObject)Object.Instantiate(loadedResource)
                : (GameObject)Object.Instantiate(loadedResource, targetParent);
            return true;
        }
    }
}
