/*
 * Fills a debug panel that is shown only when Settings.DebugMode is on. Init writes each
 * subscriber message, and each error passed on by an AppSyncSocketErrorRelay, into an input field.
 * SimulateAppSyncError builds a subscription message holding one error entry, serializes it with
 * Newtonsoft.Json, and feeds the string into the subscriber's onError to drive the error path.
 */
using System;
using Assets.Scripts.Sync;
using Assets.Scripts.Sync.SyncV4;
using I2.Loc;
using Newtonsoft.Json;
using Sre.AppSyncLite;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.GUI.CommonUI.Sync
{
    public class SyncSubscriberDebugWidget : MonoBehaviour
    {
        [SerializeField] private InputField _text;
        [SerializeField] private GameObject _debugContainer;
        private AppSyncSubscriber _subscriber;

        public void Init(AppSyncSubscriber subscriber)
        {
            _debugContainer.gameObject.SetActive(Settings.DebugMode);
            _subscriber = subscriber;
            _subscriber.onMessage += SetText;
            var relay = new AppSyncSocketErrorRelay(subscriber);
            // Only the error's message text is shown, not the whole error.
            relay.onError += error => SetText(error.message);
        }

        /// <summary>
        /// The write is deferred until the awaited WaitForEndOfFrame completes instead of running
        /// inside the event callback. As an async void method, any exception is not returned to the
        /// caller.
        /// </summary>
        async void SetText(string txt)
        {
            await new WaitForEndOfFrame();
            _text.text = txt;
        }

        public void SimulateAppSyncError()
        {
            string mockError = JsonConvert.SerializeObject(new AppSyncService.SubscriptionMessage
            {
                payload = new AppSyncService.Payload<object>
                {
                    errors = new AppSyncService.Error[]
                    {
                        new()
                        {
                            path = "PathError", message = "MessageError",
                            locations = new AppSyncService.Location[] { new() { column = 0, line = 0, sourceName = "???" } }
                        }
                    }
                }
            });

            // Invokes the subscriber's error delegate directly with the serialized string, as if
            // it had arrived from the socket.
            _subscriber.onError(mockError);
        }
    }
}
