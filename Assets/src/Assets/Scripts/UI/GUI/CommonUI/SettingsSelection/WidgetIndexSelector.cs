/*
 * Opens and closes a selector window by toggling its frame GameObject, and reports the open state
 * from that frame.
 */
using Assets.Scripts.UI.GUI.Mobile;

using System;

using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.GUI.CommonUI.SettingsSelection
{
    public class WidgetIndexSelector : MonoBehaviour, IMobileWindow
    {
        [SerializeField] private GameObject _frame;
        [SerializeField] private Text _title;
        [SerializeField] private Text _description;

        void Start()
        {

        }

        public void Init(string title, string[] list, Action<int> selectCallback, string description)
        {

        }

        public void Open()
        {
            _frame.gameObject.SetActive(true);
        }

        public void Close()
        {
            _frame.gameObject.SetActive(false);
        }

        /// <summary>
        /// activeInHierarchy is false whenever a parent is inactive, so this reports closed after
        /// Open if an ancestor is hidden.
        /// </summary>
        public bool IsOpen()
        {
            return _frame.gameObject.activeInHierarchy;
        }
    }
}
