/*
 * Instantiates frame prefabs from a resource path through ResourceInstantiator and returns their
 * Frame component. TryLoad also renames the instance, puts it in front of its siblings, stretches
 * it over the given parent and looks up a controller of type T.
 */
using Assets.Scripts.UI.GUI.Desktop.HeaderMenu;
using Assets.Scripts.UI.GUI.Mobile;
using UnityEngine;

namespace QuabeRix.TELBETEC.Frames
{
    public static class FrameInstantiator
    {
        
        public static Frame Load(string resourcePath, Transform targetParent = null)
        {
            if (ResourceInstantiator.TryLoad(resourcePath, out GameObject prefabInstance, targetParent))
            {
                // Null when the instantiated prefab has no Frame component.
                return prefabInstance.GetComponent<Frame>();
            }

            return null;
        }

        public static Frame Load<T>(string resourcePath, out Frame frame, out T controller, Transform targetParent = null) where T : MonoBehaviour
        {
            if (TryLoad(resourcePath, out frame, out controller, targetParent))
            {
                return frame;
            }

            return null;
        }

        public static bool TryLoad<T>(string resourcePath, out Frame frame, out T controller, Transform targetParent = null) where T : MonoBehaviour
        {
            Frame newFrame = Load(resourcePath, targetParent);
            if (newFrame == null)
            {
                frame = null;
                controller = null;
                return false;
            }

            frame = newFrame.GetComponent<Frame>();
            // Unity appends "(Clone)" to instance names, so "Inventory(Clone)" becomes "Inventory
            // (Instantiated)".
            newFrame.name = newFrame.name.Replace("(Clone)", " (Instantiated)");

            if (targetParent != null)
            {
                // As the last sibling, the frame draws above the parent's other UI children.
                newFrame.transform.SetAsLastSibling();
                FitToParentRect.FitRectTransformToParent(newFrame.GetComponent<RectTransform>());
            }

            controller = frame.GetController<T>();
            // Returns false when T is missing, yet frame is already set, so callers still receive
            // the instantiated frame.
            return controller != null && frame != null;
        }
    }
}
