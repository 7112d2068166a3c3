/*
 * Binds a label Text and a data Text into one card row. Show toggles both components together but
 * reads visibility from the label alone, and Label and Text send their writes through
 * UiHelper.SetText along with this card's GameObject.
 */
using Assets.Scripts.UI.Helpers;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Prefabs.ui.Common.UnitySimpleWidgets {
    public class CardText : MonoBehaviour {
        [SerializeField] private Text _labelText;
        [SerializeField] private Text _dataText;

        public bool Show {
            // Only the label is read, so if the data Text is toggled elsewhere the getter reports
            // the label's state alone.
            get => _labelText.enabled;
            set {
                _labelText.enabled = value;
                _dataText.enabled = value;
            }
        }

        public string Label {
            get => _labelText.text;
            set => UiHelper.SetText(_labelText, value, gameObject);
        }

        public string Text {
            get => _dataText.text;
            set => UiHelper.SetText(_dataText, value, gameObject);
        }
    }
}
