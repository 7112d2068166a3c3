/*
 * Greys out or restores a group of UI controls as one unit. Init records each text, image and
 * vector image's starting colour, keyed by its GameObject. SetEnable then toggles the selectables'
 * interactable flag and switches every graphic between its recorded colour and one shared disabled
 * colour. Awake runs Init, and it must run before SetEnable.
 */
using System.Collections.Generic;
using System.Linq;

using MaterialUI;

using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.GUI.CommonUI.SettingsSelection
{
    public class UiComponentVisualStateContainer : MonoBehaviour
    {
        [SerializeField] private Color _disableColour;

        [SerializeField] private List<Selectable> _selectableList;
        [SerializeField] private List<Text> _textList;
        [SerializeField] private List<Image> _imageList;

        [SerializeField] private List<VectorImage> _materialUiVectorImageList;

        Dictionary<GameObject, Color> _dictTextBaseColours;
        Dictionary<GameObject, Color> _dictImageBaseColours;
        Dictionary<GameObject, Color> _dictMaterialUiVectorImageBaseColours;

        public void Awake()
        {
            Init();
        }

        /// <summary>
        /// ToDictionary throws if one list holds two entries on the same GameObject. Calling Init
        /// again records the current colours, which are the disabled colour if the group is
        /// disabled at that moment.
        /// </summary>
        public void Init()
        {
            // init dicts
            _dictTextBaseColours = _textList.ToDictionary(item => item.gameObject, item => item.color);
            _dictImageBaseColours = _imageList.ToDictionary(item => item.gameObject, item => item.color);
            _dictMaterialUiVectorImageBaseColours = _materialUiVectorImageList.ToDictionary(item => item.gameObject, item => item.color);
        }

        public void Enable()
        {
            SetEnable(true);
        }

        public void Disable()
        {
            SetEnable(false);
        }

        public void SetEnable(bool enable)
        {
            _selectableList.ForEach(x => x.interactable = enable);

            foreach (var itemText in _textList)
            {
                itemText.color = enable ? _dictTextBaseColours[itemText.gameObject] : _disableColour;
            }

            foreach (var itemImage in _imageList)
            {
                itemImage.color = enable ? _dictImageBaseColours[itemImage.gameObject] : _disableColour;
            }

            foreach (var itemImage in _materialUiVectorImageList)
            {
                itemImage.color = enable ? _dictMaterialUiVectorImageBaseColours[itemImage.gameObject] : _disableColour;
            }
        }
        
    }
}
