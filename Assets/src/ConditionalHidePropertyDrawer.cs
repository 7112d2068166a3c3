using UnityEngine;

/* 
 * Usage Example
 * [ConditionalHide("hideOtherBool")] //Hide in inspector if the other bool is false
 * public bool showGUIBools = false;
*/

public class ConditionalHidePropertyDrawer
{
}

/// <summary>
/// Both components are fetched on every toggle, so they are required here.
/// </summary>
[RequireComponent(typeof(CanvasGroup))]
[RequireComponent(typeof(UnityEngine.UI.Button))]
public class DisableIfNoDives : MonoBehaviour
{
	Assets.Scripts.Persistence.LocalCache.ILocalCache _localCache;

	void Awake()
    {
		_localCache = Assets.Scripts.Persistence.LocalCache.SyncV2.LocalCacheToSyncableAdaptor.Instance;
		// Re-evaluates whenever the cache is invalidated, not only on enable; the handler is
		// removed on destroy.
		_localCache.Invalidated += OnCacheInvalidated;
	}

	void OnDestroy()
	{
		_localCache.Invalidated -= OnCacheInvalidated;
	}

	private void OnCacheInvalidated(object obj, Assets.Scripts.Persistence.LocalCache.InvalidateEvent<string> args)
	{
		FadeDiveListButtonWhenNoDivesPresent();
	}

	void OnEnable()
    {
		FadeDiveListButtonWhenNoDivesPresent();
	}

	private void FadeDiveListButtonWhenNoDivesPresent()
	{
		// Null and an empty list are treated the same: faded and not clickable.
		var logs = _localCache.GetDiveLogList();

		if (logs == null)
		{
			ToggleItems(false);
			return;
		}

		if (logs.Count == 0)
		{
			ToggleItems(false);
			return;
		}

		ToggleItems(true);
	}

	private void ToggleItems(bool setEnabled)
	{
		// Half opacity marks the button as unavailable without hiding it.
		float disabledAlpha = 0.5f;

		GetComponent<CanvasGroup>().alpha = setEnabled ? 1 : disabledAlpha;
		GetComponent<UnityEngine.UI.Button>().interactable = setEnabled;
	}
}
