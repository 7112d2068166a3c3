/*
 * Shows the AppSync subscriber's WebSocket state as a localized label. Init subscribes
 * OnWebSocketStateChange, which waits for the end of the frame and then maps the state to a term.
 * Open maps to ok; Closed, None and Aborted map to closed; CloseSent and CloseReceived map to
 * closing; and Connecting maps to a connecting term.
 */
using System.Net.WebSockets;
using Sre.AppSyncLite;
using UnityEngine;
using UnityEngine.UI;
using Assets.Scripts.UI.GUI.LanguageSource;

namespace Assets.Scripts.UI.GUI.CommonUI.Sync
{
    public class SyncStatusSocketWidget : MonoBehaviour
    {
        [SerializeField] private Text _socketStatus;

        public void Init(AppSyncSubscriber subscriber)
        {
            subscriber.onWebSocketStateChange += OnWebSocketStateChange;
        }

        private async void OnWebSocketStateChange(WebSocketState state)
        {
            // The state arrives as a parameter, so after the wait the label shows the state this
            // event reported.
            await new WaitForEndOfFrame();
            switch (state)
            {
                case WebSocketState.Open:
                    LocalizeHelper.SetTerm(_socketStatus, "common/ok");
                    break;
                case WebSocketState.Closed:
                    LocalizeHelper.SetTerm(_socketStatus, "common/closed");
                    break;
                case WebSocketState.None:
                    LocalizeHelper.SetTerm(_socketStatus, "common/closed");
                    break;
                case WebSocketState.Aborted:
                    LocalizeHelper.SetTerm(_socketStatus, "common/closed");
                    break;
                case WebSocketState.CloseReceived:
                    LocalizeHelper.SetTerm(_socketStatus, "common/closing");
                    break;
                case WebSocketState.CloseSent:
                    LocalizeHelper.SetTerm(_socketStatus, "common/closing");
                    break;
                case WebSocketState.Connecting:
                    LocalizeHelper.SetTerm(_socketStatus, "dc_bt/connecting");
                    break;
                // The cases above cover every named WebSocketState member, so only an out-of-range
                // value reaches here, and it is shown as raw, unlocalized text.
                default:
                    _socketStatus.text = "unhandled socket state: " + state.ToString();
                    break;
            }
        }

    }
}
