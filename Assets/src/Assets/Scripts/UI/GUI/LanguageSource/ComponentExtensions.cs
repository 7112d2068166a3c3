using UnityEngine;

namespace Assets.Scripts.UI.GUI.LanguageSource
{
    public static class ComponentExtensions
    {
        /// <summary>
        /// The component of that type on the same object, added when there is none.
        /// </summary>
        public static T GetAddComponent<T>(this Component component) where T : Component
        {
            var existing = component.GetComponent<T>();
            return existing != null ? existing : component.gameObject.AddComponent<T>();
        }
    }
}
