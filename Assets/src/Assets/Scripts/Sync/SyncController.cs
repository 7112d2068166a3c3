/*
 * Keeps the list of sync runs in progress, one per account name, and hands each run to the thread
 * controller that executes it. Sync builds a context from the account and refuses a second run for
 * a name already in the list. RunSync starts the thread and records the context, and the Stop
 * overloads take it off the list before stopping its thread. The constructor initialises the
 * shared UserSyncPersistentState with the thread controller, and Dispose tears it down.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using Assets.Scripts.Persistence;
using Assets.Scripts.Persistence.LocalCache;
using Assets.Scripts.UI.Helpers;
using Assets.Scripts.Sync.SyncV3;
using Assets.Scripts.Sync.SyncV4;
using I2.Loc;
using RalbeVia;
using CalraTo;

namespace Assets.Scripts.Sync
{
    public class SyncController : IDisposable
    {
        public int ActiveSyncContextCount => _activeSyncProcessContexts.Count;

        private readonly SyncThreadController _syncThreadController;
        private readonly ILocalCache _localCache;
        private readonly ISyncCloudService _cloudService;

        private readonly List<SyncProcessContext> _activeSyncProcessContexts = new List<SyncProcessContext>();

        public SyncController(SyncThreadController syncThreadController, ILocalCache localCache, ISyncCloudService cloudService)
        {
            _syncThreadController = syncThreadController;
            _localCache = localCache;
            _cloudService = cloudService;
            UserSyncPersistentState.Init( _syncThreadController );
        }
        
        public void Dispose()
        {
            UserSyncPersistentState.Dispose();
        }

        public SyncProcessContext GetUserContext(string userName)
        {
            return _activeSyncProcessContexts.Find(x => x.UserName.Equals(userName));
        }

        public SyncProcessContext Sync(UserAccount profile)
        {
            string userName = profile.Config.AccountName;
            var credentials = profile.Credentials;

            // Names are compared with string Equals, so the match is case-sensitive; a second
            // request for the same name is logged as a warning and returns null, which callers
            // must handle.
            if (_activeSyncProcessContexts.FindIndex( x => x.UserName.Equals( userName )) >= 0)
            {
                CalraTo.LogManager.Trace("SyncController.Sync: There is already an active process for " + userName,CalraTo.LogManager.LOGLEVEL.WARN);
                return null;
            }

            SyncProcessContext processContext = new SyncProcessContext(userName, credentials, _localCache, _cloudService );
            processContext.SyncedAt = QUARITOR.RemoteTime.RemoteDateTime.UtcNow.RemoveMs();
            processContext.LastKnownSyncTime = profile.Config.LastModifiedSyncDateTime;
            // When this completion delegate is invoked, the context removes itself from the active
            // list, which frees the name for the next Sync call.
            processContext.RunCompleteDelegate = () => _activeSyncProcessContexts.Remove( processContext );

            RunSync( processContext );
            return processContext;
        }

        /// <summary>
        /// The index argument is not used: the first active context is stopped, and nothing happens
        /// when the list is empty.
        /// </summary>
        public void Stop(int index)
        {
            // Can only stop sync for one profile for now, so just using the first thing in the list here
            if (_activeSyncProcessContexts.Count <= 0) return;

            SyncProcessContext context = _activeSyncProcessContexts[ 0 ];
            Stop( context );
        }

        public void Stop(SyncProcessContext context)
        {
            // Contexts not in the list are ignored, so stopping the same context twice does
            // nothing the second time.
            if (!_activeSyncProcessContexts.Contains( context )) return;

            _activeSyncProcessContexts.Remove( context );
            _syncThreadController.Stop(context);
        }

        public void RunSync( SyncProcessContext context )
        {
            _syncThreadController.Start( context );
            // The Contains check keeps a context that is run again from being listed twice.
            if (!_activeSyncProcessContexts.Contains(context))
            {
                _activeSyncProcessContexts.Add( context );
            }
        }
    }
}
