/*
 * Holds a serialized list of window objects and finds them by type. Awake resolves each object to
 * its IMobileWindow component once. Get, OpenWindow and CloseWindow then search that cached list
 * for the first entry that is a T, act on it, and return the T component from the same GameObject.
 * Failures are logged and return default(T) instead of throwing to the caller.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CalraTo;
using UnityEngine;
using Assets.Scripts.UI.GUI.Mobile;

namespace Assets.QuabeRix.Modules.DiveComputerPanels {
    public class WindowContainer : MonoBehaviour {
        [SerializeField] private List<GameObject> _windows;
        private List<IMobileWindow> _windowList;

        private void Awake() {
            // An object without an IMobileWindow component leaves a null entry here. Because `x is
            // T` is false for null, the typed lookups pass over such entries.
            _windowList = _windows.Select(x => x.GetComponent<IMobileWindow>()).ToList();
        }

        public T Get<T>() {
            try {
                // If no entry matches, Find returns null and reading gameObject throws. A match
                // that is not a MonoBehaviour fails the cast. In both cases the catch logs the
                // problem and default is returned.
                return ((MonoBehaviour) _windowList.Find(x => x is T)).gameObject.GetComponent<T>();
            }
            catch(Exception) {
                LogManager.Trace($"ModalContainer[{name}] unable get Modal[{typeof(T).Name}]", LogManager.LOGLEVEL.MSG);
            }
            return default(T);
        }

        public T OpenWindow<T>() {
            try {
                // Only the first matching window in list order is used, so a second window of the
                // same type is never reached.
                var mobileWindow = _windowList.Find(x => x is T);
                // Open runs before the component lookup, so the window opens even if fetching T
                // afterwards fails.
                mobileWindow.Open();
                return ((MonoBehaviour) mobileWindow).gameObject.GetComponent<T>();
            }
            catch(Exception) {
                LogManager.Trace($"WindowContainer[{name}] unable to open window[{typeof(T).Name}]", LogManager.LOGLEVEL.MSG);
            }
            return default(T);
        }

        public T CloseWindow<T>() {
            try {
                var mobileWindow = _windowList.Find(x => x is T);
                mobileWindow.Close();
                return ((MonoBehaviour) mobileWindow).gameObject.GetComponent<T>();
            }
            catch(Exception) {
                LogManager.Trace($"WindowContainer[{name}] unable to open window[{typeof(T).Name}]", LogManager.LOGLEVEL.MSG);
            }
            return default(T);
        }

        public void CloseWindows() {
            // Calls Close on every cached window in list order, with no exception handling.
            _windowList.ForEach(x => { x.Close(); });
        }
    }
}
