// Stand-in for MaterialUI's extension methods: the ones the project calls (null-safe invoke, child lookup by name).
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace MaterialUI
{
    public static class ExtensionMethods
    {
        public static void InvokeIfNotNull(this Action action)
        {
            if (action != null) action.Invoke();
        }

        public static void InvokeIfNotNull<T>(this Action<T> action, T parameter)
        {
            if (action != null) action.Invoke(parameter);
        }

        public static void InvokeIfNotNull(this UnityEvent unityEvent)
        {
            if (unityEvent != null) unityEvent.Invoke();
        }

        /// <summary>The T on the first descendant (inactive ones too) named name; null when there is none.</summary>
        public static T GetChildByName<T>(this GameObject gameObject, string name) where T : Component
        {
            return gameObject.GetComponentsInChildren<T>(true).FirstOrDefault(c => c.gameObject != gameObject && c.name == name);
        }

        /// <summary>Shows imageData on a VectorImage (its glyph) or an Image (its sprite).</summary>
        public static void SetImage(this Graphic graphic, ImageData imageData)
        {
            if (graphic is VectorImage vectorImage) vectorImage.SetImage(imageData);
            else if (graphic is Image image) image.sprite = imageData?.sprite;
        }
    }
}
