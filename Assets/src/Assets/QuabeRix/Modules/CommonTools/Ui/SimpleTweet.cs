/*
 * Shows a one-line status message in a TextFiFoWidget, with an optional click action and an alert
 * icon. Awake registers a single button listener that calls whatever action the latest Tweet
 * stored. Each Tweet therefore replaces the previous action instead of adding listeners.
 * TweetError is Tweet with the alert icon shown and red text.
 */
using System;
using Assets.Scripts.UI;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.QuabeRix.Modules.CommonTools.Ui {
    public class SimpleTweet : MonoBehaviour {
        public TextFiFoWidget TextFiFoWidget;

        [SerializeField] private Button _button;
        [SerializeField] private GameObject _alertIcon;
        [SerializeField] private Color _defaultTextColour = Color.white;

        private Action _action;

        public void Awake() {
            if(_button != null) {
                _button.onClick.AddListener(() => {
                    _action?.Invoke();
                });
            }
        }

        public void Tweet(string tweetText, Action action = null, bool showAlertIcon = false, Color? textColour = null) {
            // A null colour falls back to the serialized default, which is white unless it is
            // changed in the inspector.
            Color colour = textColour ?? _defaultTextColour;
            _action = action;
            TextFiFoWidget.SetText(tweetText);
            TextFiFoWidget.TextLine.color = colour;
            if(_alertIcon != null) {
                _alertIcon.SetActive(showAlertIcon);
            }

            if(_button != null) {
                // The button can be clicked only while an action is stored, so a tweet without one
                // also disables the click left over from the previous tweet.
                _button.interactable = action != null;
            }
        }

        public void TweetError(string tweetText, Action action = null) {
            Tweet(tweetText, action, true, Color.red);
        }
    }
}
