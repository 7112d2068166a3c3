/*
 * Looks up a sprite for a dive computer's model name in an image library asset, falling back to
 * the serialized Unknown image. Awake keeps the first instance in the static Instance and destroys
 * the component on any later instance. It also loads the library from Resources when none was
 * assigned in the Inspector.
 */
using QuabeRix.App.CommonTools.ScriptableObjects;
using QuabeRix.Modules.DiveComputer.Legacy;
using QuabeRix.Modules.DiveComputer.Legacy.DivingComputer;

namespace Assets.Scripts.UI.Helpers
{
    using System;
    using UnityEngine;

    public class SWDiveComputerImageHelper : MonoBehaviour
    {
        public static SWDiveComputerImageHelper Instance;

        [SerializeField]
        private ImageLibrarySo diveComputerImages;

        [SerializeField]
        public MaterialUI.ImageData Unknown;


        private void Awake()
        {
            if (Instance == null)
            {
                Instance = this;
            }
            else
            {
                // Only the component is destroyed, not its GameObject.
                Destroy(this);
            }
            if (diveComputerImages == null)
            {
                diveComputerImages = Resources.Load<ImageLibrarySo>("SO_ImageLib_DiveComputers");
            }
        }

        public MaterialUI.ImageData GetImageData(string name)
        {
            // Names are matched trimmed and lower-cased, so " Model A " is looked up as "model a".
            string imageName = name.Trim().ToLower();
            Sprite sprite = diveComputerImages.Get(imageName);

            try
            {
                Debug.Log("SWDiveComputerImageHelper.GetImageData: " + name + " => " + imageName);
                if (sprite != null)
                    return new MaterialUI.ImageData(sprite);
            }
            catch (Exception e)
            {
                Debug.LogError("SWDiveComputerImageHelper.GetImageData: " + name + " => " + imageName + " => " + e.Message);
            }

            // Reached when no sprite matched or when building the image data threw.
            return Unknown;
        }

        public MaterialUI.ImageData GetImageData(DiveComputer diveComputer)
        {
            return diveComputer != null
                ? GetImageData(diveComputer.GetModelNameFromDiveCANDeviceVO())
                : Unknown;
        }
    }
}
