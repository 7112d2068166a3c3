/*
 * Shows a sprite from an ImageLibrarySo in an Image, looked up by id. The object overload turns
 * its argument into the string key through ToString.
 */
using QuabeRix.App.CommonTools.ScriptableObjects;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.QuabeRix.Modules.CommonTools.Ui {
    public class IconLibImageWidget : MonoBehaviour
    {
        [SerializeField] private ImageLibrarySo _imageLib;

        [SerializeField] private Image _image;
        public Image Image => _image;

        public void Set(string id) {
            _image.sprite = _imageLib.Get(id);
        }

        //This method is for ease of use for controllers
        public void Set(object id)
        {
            // Enums and numbers resolve by their string form, and a null argument throws here
            // before the library is asked.
            Set(id.ToString());
        }
    }
}
