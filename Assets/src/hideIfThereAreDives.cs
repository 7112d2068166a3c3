/*
 * Keeps its GameObject active only while the shared local cache has no dive logs, re-checking on
 * wake, on enable and on each cache invalidation.
 */
using UnityEngine;

public class hideIfThereAreDives : MonoBehaviour
{
	Assets.Scripts.Persistence.LocalCache.ILocalCache _localCache;

	void Awake()
    {
		_localCache = Assets.Scripts.Persistence.LocalCache.SyncV2.LocalCacheToSyncableAdaptor.Instance;
		_localCache.Invalidated += OnInvalidated;

        doIt();
    }

	void OnEnable()
    {
		doIt();
	}

	void OnDestroy()
    {
		// Skips unsubscribing if Awake never assigned the cache.
		if (_localCache != null)
			_localCache.Invalidated -= OnInvalidated;
	}

	private void OnInvalidated(object obj, Assets.Scripts.Persistence.LocalCache.InvalidateEvent<string> args)
    {
		doIt();
	}

	private void doIt()
    {
		var logs = _localCache.GetDiveLogList();

		// A null list and an empty list both count as no dives.
		if (logs == null || logs.Count == 0)
        {
			gameObject.SetActive(true);
			return;
        }

		gameObject.SetActive(false);
	}
}
