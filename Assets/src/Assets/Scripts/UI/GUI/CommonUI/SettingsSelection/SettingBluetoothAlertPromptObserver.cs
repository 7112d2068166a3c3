using I2.Loc;
using MaterialUI;

namespace Assets.Scripts.UI.GUI.CommonUI.SettingsSelection
{
	/// <summary>
	/// This is now a singleton that we just have connect the callbacks back to and then initiate once and could be sure
	/// that we don't get hooked a zillion times or weird alert popoup scenarios.
	/// </summary>
	public static class SettingBluetoothAlertPromptObserver
	{
		/// <summary>
		/// Call this once. Each call adds another handler, and the alert would then appear once per
		/// call on every mode change.
		/// </summary>
		public static void Init()
		{
			Settings.blueToothModeChange += BlueToothModeChange;
		}

		//-------------------------------------------------------------------------------------------------------------
		//  Callback - Display the popup alert
		//-------------------------------------------------------------------------------------------------------------
		private static void BlueToothModeChange(int state)
		{
			// The new mode value is ignored, so any Bluetooth mode change shows the same restart
			// notice.
			ShowAlert();
		}

		//------------------------------------------------------------------
		// show alert
		//------------------------------------------------------------------
		private static void ShowAlert()
		{
			// The affirmative callback does nothing because the dialog only informs.
			DialogAlert dialog = DialogManager.ShowAlert(ScriptLocalization.common.restart_app, () => { },
				ScriptLocalization.common.close, ScriptLocalization.common.alert, MaterialIconHelper.GetIcon(MaterialIconEnum.INFO));
			Helpers.DialogManagerTool.LockDialog(dialog, true);
			// The affirmative button is hidden after the dialog is built and locked.
			dialog.buttonSection.affirmativeButton.gameObject.SetActive(false);
		}
	}
}
