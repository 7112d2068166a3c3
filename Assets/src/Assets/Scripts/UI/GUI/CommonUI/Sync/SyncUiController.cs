/*
 * Creates one SyncStatus from the thread controller, the watchdog's subscriber and the user
 * accounts, and hands it to the sync widgets assigned in the Inspector or supplied later through
 * SetUserStatusPanelWidgets. SetupUi initialises the fixed widgets once per SyncStatus instance
 * but the user-panel widgets on every call, so it can be called again after new panel widgets are
 * supplied. Status updates are forwarded to listeners registered with AddListener.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Sync;
using static Assets.Scripts.Sync.SyncStatus;
using Assets.Scripts.Sync.SyncV4;
using QuabeRix.TELBETEC.Widgets.Notification;
using RalbeVia;
using UnityEngine;

namespace Assets.Scripts.UI.GUI.CommonUI.Sync
{
	public class SyncUiController : MonoBehaviour
	{
		[SerializeField] private SyncStatusViewController _syncStatusViewController;
		[SerializeField] private SyncStatusSocketWidget _syncStatusSocketWidget;
		[SerializeField] private ToastStatusController _toastStatusController;
		[SerializeField] private SyncStatusLastModifiedDateTimeWidget _syncStatusLastModifiedTimeWidget;
		[SerializeField] private SyncStatusMiniIcon _syncStatusMiniIcon;
		[SerializeField] private SyncStatusIcon[] _syncStatusIcon;
		[SerializeField] private SyncSubscriberDebugWidget _syncStatusDebugWidget;
		
		private SyncStatus _status;
		private SyncThreadController _threadController;
		private AutoSyncWatchDog _watchDog;
		private NotificationController _notificationController;
		private SyncStatus _fixedWidgetsStatus;
		
		public void Init(AutoSyncWatchDog watchDog, SyncThreadController threadController, 
			UserAccounts userProfiles, NotificationController notificationController)
		{
			_status = new SyncStatus(threadController, watchDog.Subscriber, userProfiles);
			_threadController = threadController;
			_watchDog = watchDog;
			_notificationController = notificationController;
			
			SetupUi();
			// Subscribed after SetupUi, so registered listeners only see updates raised after the
			// widgets were set up.
			_status.OnSyncStatus += OnSyncStatusUpdate;
		}

		public void SetupUi()
		{
			// _fixedWidgetsStatus remembers which SyncStatus the fixed widgets received, so repeat
			// calls with the same instance skip their Init and its subscriptions.
			if (_fixedWidgetsStatus != _status)
			{
				_fixedWidgetsStatus = _status;
				_syncStatusViewController?.Init(_threadController, _status);
				if (_toastStatusController != null)
				{
					_toastStatusController.Init(_status, _notificationController);
				}
				
				if (_syncStatusMiniIcon != null)
				{
					_syncStatusMiniIcon.Init(_status);
				}

				// Null entries in the icon array are skipped.
				_syncStatusIcon.ToList().ForEach(icon => icon?.Init(_status));
			}
			// These three are initialised on every call, including repeat calls for the same
			// SyncStatus.
			_syncStatusLastModifiedTimeWidget?.Init(_status);
			_syncStatusSocketWidget?.Init(_watchDog.Subscriber);
			_syncStatusDebugWidget?.Init(_watchDog.Subscriber);
		}

		/// <summary>
		/// Listeners run in the order they were added. A listener added twice runs twice, and there
		/// is no removal method.
		/// </summary>
		private readonly List<Action<SyncStatusContext>> _syncStatusListeners = new();
		private void OnSyncStatusUpdate(SyncStatusContext status)
		{
			_syncStatusListeners.ForEach(listener => listener.Invoke(status));
		}

		public SyncStatus SyncStatus => _status;
		
		public void AddListener(Action<SyncStatusContext> listener)
		{
			_syncStatusListeners.Add(listener);
		}
		
		/// <summary>
		/// This only stores the widgets; they are initialised at the next SetupUi call.
		/// </summary>
		public void SetUserStatusPanelWidgets(SyncStatusSocketWidget socketWidget, 
			SyncStatusLastModifiedDateTimeWidget lastModifiedWidget, SyncSubscriberDebugWidget debugWidget)
		{
			_syncStatusSocketWidget = socketWidget;
			_syncStatusLastModifiedTimeWidget = lastModifiedWidget;
			_syncStatusDebugWidget = debugWidget;
		}
	}
}
