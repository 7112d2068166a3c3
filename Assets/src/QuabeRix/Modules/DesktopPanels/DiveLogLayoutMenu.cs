/*
 * Wires the layout menu's five buttons to the scene's DynamicPanelView: three preset layouts,
 * loading a layout through a file browser, and saving the current one through it.
 */
using UnityEngine;
using UnityEngine.UI;

namespace QuabeRix.Modules.DesktopPanels
{
    public class DiveLogLayoutMenu : MonoBehaviour
    {
        [SerializeField] private Button _loadCloudLayoutButton;
        [SerializeField] private Button _loadDesktopLayoutButton;
        [SerializeField] private Button _loadFullscreenLayoutButton;
        [SerializeField] private Button _loadLayoutButton;
        [SerializeField] private Button _saveLayoutButton;

        private void Awake()
        {
            // Looked up once in Awake and captured by all five listeners, so a DynamicPanelView
            // created after this menu wakes is not picked up.
            DynamicPanelView dynamicPanelView = FindObjectOfType<DynamicPanelView>();
            _loadCloudLayoutButton.onClick.AddListener(() => dynamicPanelView.LoadQuabeRixLayout());
            _loadDesktopLayoutButton.onClick.AddListener(() => dynamicPanelView.LoadTordefenDesktopLayout());
            _loadFullscreenLayoutButton.onClick.AddListener(() => dynamicPanelView.LoadFullscreenLayout());
            _loadLayoutButton.onClick.AddListener(() => dynamicPanelView.LoadLayoutFromFileBrowser());
            _saveLayoutButton.onClick.AddListener(() => dynamicPanelView.SaveCurrentLayoutWithFileBrowser());
        }
    }
}
