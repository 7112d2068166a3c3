/*
 * Activates its GameObject when the shared local cache's dive log list is null or empty, checking
 * on enable and after each invalidation of that cache; a non-empty list leaves the active state
 * unchanged.
 */
using UnityEngine;

public class ShowIfNoDives : MonoBehaviour
{
	Assets.Scripts.Persistence.LocalCache.ILocalCache _localCache;
    public bool autoShowIfThereAreDives = false;
	
	void Awake()
    {
		_localCache = Assets.Scripts.Persistence.LocalCache.SyncV2.LocalCacheToSyncableAdaptor.Instance;
		_localCache.Invalidated += OnInvalidated;
	}

	void OnDestroy()
	{
		// Skips unsubscribing if Awake never assigned the cache.
		if (_localCache != null)
			_localCache.Invalidated -= OnInvalidated;
	}

	private void OnInvalidated(object obj, Assets.Scripts.Persistence.LocalCache.InvalidateEvent<string> args)
	{
		ShowObject();
	}

	void OnEnable()
    {
		ShowObject();
	}

	private void ShowObject()
    {
		var logs = _localCache.GetDiveLogList();
		
		if (logs == null)
		{
            gameObject.SetActive(true);
			return;
		}
		
		if (logs.Count == 0)
		{
            gameObject.SetActive(true);
			return;
		}
    }
}
