/*
 * Keeps one user's sync subscription over an AppSync-style websocket, signing each request with
 * IAM temporary credentials. InitAppSync must run first: it creates the Subscriber and attaches
 * the acknowledge, complete and disconnect handlers. StartConnectionHandShake opens the socket
 * with a signed connect header, and Subscribe then sends a signed GraphQL subscription for the
 * caller's identity id. SubscriptionIdForUser is the shared state: the acknowledge handler sets
 * it, Unsubscribe reads it, and the completion and disconnect handlers clear it.
 */
using Amazon.Runtime;
using ICSharpCode.SharpZipLib.GZip;
using Newtonsoft.Json;
using RalbeVia;
using CalraTo;
using Sre.AppSyncLite;
using System;
using System.Collections.Generic;
using System.Net.WebSockets;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;

namespace Assets.Scripts.Sync {
    public class AutoAppSync {
        private const string AppSyncApiUrl = "https://sync-api.example/graphql";

        public string SubscriptionIdForUser { get; set; }

        /// <summary>
        /// Reads single fields from a subscription payload by key through Utils.GetValueFromJson;
        /// of these, only SubscriptionId is used by the shown handlers.
        /// </summary>
        public static class SubscriptionValueJsonExtractor {
            public static string SubscriptionId(string json) {
                return Utils.GetValueFromJson(json, "id");
            }
            public static string DeviceId(string json) {
                return Utils.GetValueFromJson(json, "DeviceId");
            }
            public static string LastModifiedDateTime(string json) {
                return Utils.GetValueFromJson(json, "LastModifiedDateTime");
            }
        }

        public AppSyncSubscriber Subscriber { get; private set; }

        /// <summary>
        /// Must run before every other member, since each of them dereferences Subscriber.
        /// </summary>
        public void InitAppSync() {
            Subscriber = new AppSyncSubscriber(AppSyncApiUrl);
            Subscriber.onStartAcknowledge += OnStartAcknowledge;
            Subscriber.onComplete      += OnSubscriberOnComplete;
            Subscriber.onSocketDisconnect += OnSubscriberSocketDisconnect;
        }

        private void OnSubscriberOnMessage(string json) {
            LogManager.Trace("AutoAppSync.OnMessage: " + json);
        }


        /// <summary>
        /// Returns without calling either callback when credentials or temporary credentials are
        /// null, or when the socket is already open or connecting, so callers cannot count on a
        /// callback arriving.
        /// </summary>
        public void StartConnectionHandShake(ServiceCredentials credentials, Action openCallback, Action<Exception> failedCallback) {
            if(credentials == null) {
                LogManager.Trace("AutoAppSync.StartConnectionHandShake: There are not credentials", LogManager.LOGLEVEL.WARNING);
                return;
            }
            if(credentials.TemporaryCredentials == null) {
                LogManager.Trace("AutoAppSync.StartConnectionHandShake: There are no Temporary credentials", LogManager.LOGLEVEL.WARNING);
                return;
            }
            if(Subscriber.SocketState == WebSocketState.Open || Subscriber.SocketState == WebSocketState.Connecting) {
                LogManager.Trace("AutoAppSync.StartConnectionHandShake: Already open or connection", LogManager.LOGLEVEL.WARNING);
                return;
            }
            // Clears any id left from an earlier connection before a new socket is opened.
            SubscriptionIdForUser = "";
            var credentialsTemporaryCredentials = credentials.TemporaryCredentials;
            // The connect header is signed for the API URL with "/connect" appended, using the
            // temporary access key, secret key and session token.
            var headerToken = SubscriptionAuthorizationHeaderUtil.CreateBase64IAMAuthorizationHeader(
                    credentialsTemporaryCredentials.GetCredentials().AccessKey,
                    credentialsTemporaryCredentials.GetCredentials().SecretKey,
                    credentialsTemporaryCredentials.SessionToken,
                    Subscriber.ApiUrl + "/connect"
                );
            Subscriber.ConnectAuthorizationHeader(headerToken, openCallback, failedCallback);
        }

        /// <summary>
        /// Closes only from the Open or Connecting state, with a different reason text for each; in
        /// any other state nothing is sent.
        /// </summary>
        public void AppSyncCloseConnection() {
            if(Subscriber.SocketState == WebSocketState.Open) {
                Subscriber.CloseSocket("GONE OFFLINE");
            }
            if(Subscriber.SocketState == WebSocketState.Connecting) {
                Subscriber.CloseSocket("CANCEL CONNECTION PROCESS");
            }
        }

        /// <summary>
        /// Clears the stored id right after sending the unsubscribe, without waiting for a
        /// completion message.
        /// </summary>
        public void Unsubscribe() {
            if(string.IsNullOrEmpty(SubscriptionIdForUser)) {
                LogManager.Trace("AutoAppSync.Unsubscribe: There is no subscription", LogManager.LOGLEVEL.WARNING);
                return;
            }
            Subscriber.UnSubscribe(SubscriptionIdForUser);
            SubscriptionIdForUser = "";
        }

        /// <summary>
        /// Only one subscription is held at a time: when an id is already stored, it logs and
        /// returns null. The id itself arrives later through OnStartAcknowledge.
        /// </summary>
        public string Subscribe(ServiceCredentials credentials) {
            if(!string.IsNullOrEmpty(SubscriptionIdForUser)) {
                LogManager.Trace("AutoAppSync.Subscribe: Missing credentials", LogManager.LOGLEVEL.CRASH);
                return null;
            }
            // Filters on the caller's identity id and requests id, LastModifiedDateTime and
            // DeviceId, the same keys SubscriptionValueJsonExtractor reads.
            var query         = "subscription subToUpdate($userId:String){ onUpdateUserSyncStatus(id:$userId){ id, LastModifiedDateTime,DeviceId } }";
            var variablesReal = new { userId = credentials.IdentityId };
            var requestJson   = JsonConvert.SerializeObject(new { query = query, variables = variablesReal });

            // The headers are signed as a POST to the API URL over this exact request JSON, so the
            // data field below must carry that same string unchanged.
            var headers = IAMV4Signer.ComputeYourWantedAuthorizationHeaders(new Dictionary<string, string>{
                {  "X-Amz-Security-Token", credentials.TemporaryCredentials.SessionToken }, 
                { "accept", "application/json, text/javascript" },
                { "Content-Type", "application/json; charset=UTF-8" },
                { "Content-Encoding", "amz-1.0" }
            }, credentials.TemporaryCredentials.GetCredentials().AccessKey,
            credentials.TemporaryCredentials.GetCredentials().SecretKey,
            "POST",
            AppSyncApiUrl,
            requestJson,
            null,
            true);


            // data holds the request as an already serialized string, so the final message nests
            // JSON text inside JSON.
            var subscriptionReal = new {
                data       = requestJson,
                extensions = new { authorization = headers }
            };
            var subscriptionJson = JsonConvert.SerializeObject(subscriptionReal);
            return Subscriber.Subscribe(subscriptionJson);
        }

        /// <summary>
        /// Continues after the end-of-frame wait; the id taken from the acknowledgement is what
        /// Unsubscribe later sends.
        /// </summary>
        private async void OnStartAcknowledge(string json) {
            await new WaitForEndOfFrame();
            SubscriptionIdForUser = SubscriptionValueJsonExtractor.SubscriptionId(json);
        }

        /// <summary>
        /// Completion drops the stored id, which lets Subscribe run again.
        /// </summary>
        private async void OnSubscriberOnComplete(string json) {
            await new WaitForEndOfFrame();
            SubscriptionIdForUser = "";
        }


        /// <summary>
        /// A disconnect also drops the id, since the subscription ends with the socket.
        /// </summary>
        private async void OnSubscriberSocketDisconnect() {
            await new WaitForEndOfFrame();
            LogManager.Trace("Socket Closed");
            
            SubscriptionIdForUser = "";
        }

        /// <summary>
        /// Errors thrown while disposing the subscriber are logged, not rethrown.
        /// </summary>
        public void Dispose() {
            try {
                Subscriber.Dispose();
            }catch (SystemException systemException) {
                LogManager.Trace(string.Format("AutoSyncWatchDog.Dispose: Error shutting down \n{0}",systemException));
            }
        }
    }
}
