/*
 * A MaterialDialog that implements the IMobileWindow calls. Open shows the dialog modally or
 * normally according to IsModal, and Close hides it. IsOpen reports whether the dialog's object is
 * active in the hierarchy, and ResizeToFullScreen stretches the dialog over its parent.
 */
using MaterialUI;
using UnityEngine;
using Assets.Scripts.UI.GUI.Mobile;

namespace Assets.QuabeRix.Modules.DiveComputerPanels.DiveComputersView.Scripts {
    public class PopupSimple : MaterialDialog, IMobileWindow {
        public bool IsModal;
        public bool DestroyOnClose;

        private void Awake() {
            // DestroyOnClose is copied only once, in Awake, so changing the field afterwards does
            // not change how the dialog hides.
            destroyOnHide = DestroyOnClose;
            this.destroyOnHide = DestroyOnClose;
        }

        public void Open() {
            if(IsModal) {
                this.ShowModal();
            }
            else {
                this.Show();
            }
        }

        public void Close() {
            this.Hide();
        }

        public bool IsOpen() {
            return rectTransform.gameObject.activeInHierarchy;
        }

        public void ResizeToFullScreen() {
            var rectTransform = GetComponent<RectTransform>();

            // Anchors that span 0 to 1, with zero size delta and zero position, make the rect fill
            // its parent exactly.
            rectTransform.anchorMin = Vector2.zero;
            rectTransform.anchorMax = Vector2.one;
            rectTransform.sizeDelta = Vector2.zero;
            rectTransform.anchoredPosition = Vector2.zero;
        }
    }
}
