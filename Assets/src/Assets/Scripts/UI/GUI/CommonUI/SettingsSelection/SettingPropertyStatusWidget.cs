/*
 * Shows the current choice of one settings property as text and keeps it up to date. On Start it
 * takes the ISettingsProperty on the same GameObject and writes its SelectionName into the label.
 * It then subscribes to the static Settings.SettingsChanged event, so each change rewrites the
 * label, and OnDestroy removes that subscription.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.GUI.CommonUI.SettingsSelection
{
	public class SettingPropertyStatusWidget : MonoBehaviour
	{
		[SerializeField]
		private Text _textState;
		private ISettingsProperty _settingsProperty;

		//-------------------------------------------------------------------------------------------------------------
		// Start
		//-------------------------------------------------------------------------------------------------------------
		public void Start()
		{
			// The property must sit on the same GameObject, and it is fetched before Init because
			// UpdateStateLabel reads it at once. Start runs after every Awake in the scene load,
			// so a SettingPropertyMaster here has already resolved its item.
			_settingsProperty = GetComponent<ISettingsProperty>();
			Init();
		}

		//-------------------------------------------------------------------------------------------------------------
		// Hook up callbacks 
		//-------------------------------------------------------------------------------------------------------------
		public void Init()
		{
			// Writes the label once now, so it shows the current value before any change event
			// arrives.
			UpdateStateLabel();
			// ReSharper disable once ObjectCreationAsStatement
			Settings.SettingsChanged += UpdateStateLabel;
		}

		//-------------------------------------------------------------------------------------------------------------
		// Unhook callbacks
		//-------------------------------------------------------------------------------------------------------------
		private void OnDestroy()
		{
			// The event is static, so without this the destroyed widget would stay subscribed and
			// later changes would still call UpdateStateLabel on its destroyed Text.
			Settings.SettingsChanged -= UpdateStateLabel;
		}

		//-------------------------------------------------------------------------------------------------------------
		// callback - reset state
		//-------------------------------------------------------------------------------------------------------------
		private void UpdateStateLabel()
		{
			// A null name becomes an empty label.
			_textState.text = _settingsProperty.SelectionName ?? "";
		}
	}
}
