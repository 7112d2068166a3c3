/*
 * Implements a window by toggling one serialized frame object and then firing the open or close
 * event configured in the inspector. Visibility comes from the frame's activeInHierarchy, so a
 * frame under a hidden parent counts as closed.
 */
using System;
using UnityEngine;
using UnityEngine.Events;

namespace Assets.Scripts.UI.GUI.Mobile
{
    public class SimpleMobileWindow : MonoBehaviour, IMobileWindow
    {
        [SerializeField] private GameObject _frame;
        [SerializeField] private UnityEvent _unityOpenEvents;
        [SerializeField] private UnityEvent _unityCloseEvents;

        public Action onOpen;
        public Action onClose;
        
        public void Open()
        {
            _frame.SetActive(true);
            _unityOpenEvents.Invoke();
        }

        public void Close()
        {
            _frame.SetActive(false);
            _unityCloseEvents.Invoke();
        }

        public bool IsOpen()
        {
            return _frame.activeInHierarchy;
        }
    }
}
