/*
 * Turns errors from an AppSyncSubscriber into AppSyncService.Error values on the single onError
 * action. The constructor wires three subscriber events. Error and connection-error messages
 * arrive as JSON text and are parsed, while exceptions are filtered and wrapped. Each handler
 * forwards only after awaiting WaitForEndOfFrame, so listeners run after that yield.
 */
using Newtonsoft.Json;
using CalraTo;
using Sre.AppSyncLite;
using System;
using UnityEngine;


namespace Assets.Scripts.Sync
{
    public class AppSyncSocketErrorRelay
    {
        public Action<AppSyncService.Error> onError;
        
        public AppSyncSocketErrorRelay(AppSyncSubscriber subscriber)
        {
            subscriber.onError += OnError;
            subscriber.onConnectionError += OnError;
            subscriber.onException += OnException;
        }

        private async void OnException(Exception exception)
        {
            await new WaitForEndOfFrame();

            // Compares type names, so only the exact OperationCanceledException and
            // InvalidOperationException types match; a subclass such as TaskCanceledException has
            // another name and falls through. Matches, like socket-close messages, are logged and
            // not forwarded.
            if (exception.GetType().Name == typeof(OperationCanceledException).Name)
            {
                LogManager.Trace($"AppSyncErrorRelay[dllfix]: {exception}", LogManager.LOGLEVEL.Error);
                return;
            }

            if (exception.GetType().Name == typeof(InvalidOperationException).Name)
            {
                LogManager.Trace($"AppSyncErrorRelay[dllfix]: {exception}", LogManager.LOGLEVEL.Error);
                return;
            }

            if (exception.ToString().Contains("The remote party closed the WebSocket"))
            {
                LogManager.Trace($"AppSyncErrorRelay[dllfix]: {exception}", LogManager.LOGLEVEL.Error);
                return;
            }

            LogManager.Trace($"AppSyncErrorRelay: {exception}", LogManager.LOGLEVEL.Warn);

            var error = new AppSyncService.Error()
            {
                message = exception.ToString()
            };

            onError?.Invoke(error);
        }

        private async void OnError(string json)
        {
            try
            {
                // A missing payload or an empty errors array throws inside the try and ends in the
                // log below, so onError is not called.
                var subscriptionMessage = JsonConvert.DeserializeObject<AppSyncService.SubscriptionMessage>(json);
                await new WaitForEndOfFrame();
                //[0] for no reason that I know of it is just an array of 1.
                onError?.Invoke(subscriptionMessage.payload.errors[0]);
            }
            catch (Exception ex)
            {
                LogManager.Trace($"No Response for error\n{ex}", LogManager.LOGLEVEL.Error);
            }
        }
    }
}
