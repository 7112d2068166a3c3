/*
 * On each enable, sets the Image's local rotation to one of two inspector Euler angle sets. The
 * landscape set applies when the screen is LandscapeLeft or the stored
 * Settings.MobileDeviceOrientation, compared as an int, is LandscapeLeft or LandscapeRight. Every
 * other case gets the portrait set. Nothing reapplies it while the object stays enabled.
 */
using UnityEngine;
using UnityEngine.UI;

namespace QuabeRix.TELBETEC.Helpers
{
    /// <summary>
    /// Rotates the image to the correct orientation for mobile devices when landscape mode is set and device in portrait (and vice versa)
    /// </summary>
    public class ImageOrientation : MonoBehaviour
    {
        [SerializeField] private Image _image;

        [Header("Portrait)")]
        [SerializeField]
        private Vector3 _portraitRotation;

        [Header("Landscape")]
        [SerializeField] 
        private Vector3 _orientationLandscape;
        public void OnEnable()
        {
            SetImageOrientation();
        }

        private void SetImageOrientation()
        {
            var orientationDevice = Settings.MobileDeviceOrientation;
            
            var orientationScreen = Screen.orientation; 
            
            // Only LandscapeLeft is checked on the screen side, so a LandscapeRight screen counts
            // as landscape only through the stored setting.
            if (orientationScreen == ScreenOrientation.LandscapeLeft 
                || Settings.MobileDeviceOrientation==(int)DeviceOrientation.LandscapeLeft 
                || Settings.MobileDeviceOrientation==(int)DeviceOrientation.LandscapeRight)
            {
                _image.rectTransform.localEulerAngles= _orientationLandscape;
                return;
            }
            
            _image.rectTransform.localEulerAngles=_portraitRotation;
            
        }
    }  
}
