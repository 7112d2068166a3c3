/*
 * Makes a collapsible section whose title button flips between expanded and collapsed. Expanded
 * shows the body and the up arrow; collapsed hides the body and shows the down arrow. Awake caches
 * the RectTransform and collapses the panel if it is set to start closed, then Start binds the
 * title button. Binding clears earlier listeners first, so repeated Initialize calls never stack
 * toggles. SetTitles uses the given title as a translation key and passes the subtitle through
 * untranslated.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using I2.Loc;

namespace Assets.Scripts.UI.GUI.Mobile.Details
{
    public class PanelToggle : MonoBehaviour
    {
        public GameObject DownArrow;
        public GameObject UpArrow;
        public Button TitleButton;
        public LayoutElement BodyLayoutElement;
        public TextMeshProUGUI TitleText;
        public TextMeshProUGUI TitleSubText;

        [SerializeField] private bool startClosed;
            
        /// <summary>
        /// Starts true, so a panel without startClosed counts as open without any call.
        /// </summary>
        private bool _isExpanded = true;

        private RectTransform _rectTransform;

        public void Awake()
        {
            _rectTransform = GetComponent<RectTransform>();
            if (startClosed)
            {
                ClosePanel();
            }
        }

        public void Start()
        {
            Initialize();
        }

        public void Initialize()
        {
            TitleButton.onClick.RemoveAllListeners();
            TitleButton.onClick.AddListener(TogglePanel);
        }

        public void OpenPanel()
        {
            _isExpanded = true;
            UpArrow.SetActive(_isExpanded);
            DownArrow.SetActive(!_isExpanded);
            BodyLayoutElement.gameObject.SetActive(_isExpanded);
        }

        public void ClosePanel()
        {
            _isExpanded = false;
            UpArrow.SetActive(_isExpanded);
            DownArrow.SetActive(!_isExpanded);
            BodyLayoutElement.gameObject.SetActive(_isExpanded);
        }

        public void TogglePanel()
        {
            // The flag is flipped here and then set again by OpenPanel or ClosePanel, which also
            // update the arrows and the body's visibility.
            _isExpanded = !_isExpanded;
            if (_isExpanded)
            {
                OpenPanel();
            }
            else
            {
                ClosePanel();
            }
        }

        public void SetTitles(string titleText, string subTitleText)
        {
            TitleText.text = LocalizationManager.GetTranslation(titleText);
            TitleSubText.text = subTitleText;
        }

        public bool IsExpandedOpen()
        {
            return _isExpanded;
        }

        public float GetToggleHeight()
        {
            // Returns 0 before Awake has cached the transform; after that the value is the rect's
            // sizeDelta height.
            if (_rectTransform == null)
            {
                return 0;
            }
            return _rectTransform.sizeDelta.y;
        }
    }
}
