/*
 * Helps connect input fields to scrolling views: one method walks up the hierarchy to the nearest
 * InputScrollViewHelper, and the other hands that helper and a CameraStack to a drag component on
 * the field.
 */
using Assets.QuabeRix.Modules.DiveDetails.Mobile;
using Assets.Scripts;
using TMPro;
using UnityEngine;

namespace Assets.QuabeRix.TELBETEC.Helpers
{
    public static class ScrollViewInputFieldUtils
    {
        public static InputScrollViewHelper FindClosestParentInputScrollView(GameObject startingGameObject)
        {
            // The search starts at the parent, so a helper on startingGameObject itself is
            // ignored, and the object must have a parent.
            var nextObject = startingGameObject.transform.parent.gameObject;

            while (nextObject != null)
            {
                var checkForinputScrollviewHelper = nextObject.GetComponent<InputScrollViewHelper>();
                if (checkForinputScrollviewHelper != null)
                {
                    return checkForinputScrollviewHelper;
                }

                if (nextObject.transform.parent == null)
                {
                    return null;
                }

                nextObject = nextObject.transform.parent.gameObject;
            }

            return null;
        }

        public static void InitMobileFieldDragComponent(InputScrollViewHelper scrollViewHelper,CameraStack cameraStack,TMP_InputField inputField)
        {
            var mobileFieldBaseDragComponent = inputField.GetComponent<MobileFieldScrollDragComponent>();
            // Fields without the drag component are left unchanged.
            if (mobileFieldBaseDragComponent == null) return;

            mobileFieldBaseDragComponent.Init(scrollViewHelper, cameraStack);
        }
    }
}
