using UnityEngine;
using UnityEngine.Serialization;
using UnityEngine.UI;

namespace Assets.Scripts.UI.GUI.CommonUI.SettingsSelection
{
	/// <summary>
	/// Keeps the auto-sync sub-settings enabled or disabled in step with the master auto-sync
	/// toggle.
	/// </summary>
	public class SettingAutoSyncControl : MonoBehaviour
	{
		[SerializeField]
		private InputSelectionContainer _container;

		[SerializeField]
		private Toggle _autoSyncEnableToggle;

		// Excluding this as a difficult non-mandatory rename.
		// ReSharper disable once InconsistentNaming
		[SerializeField]
		[FormerlySerializedAs("_visualStatecontainer")]
		private UiComponentVisualStateContainer _visualStateContainer;

		//-----------------------------------------------------------------------------------------------------------------
		// Unity Monobehaviour functions
		//-----------------------------------------------------------------------------------------------------------------

		//-----------------------------------------------------------------------------------------------------------------
		private void Start()
		{
			Init();
		}

		//-----------------------------------------------------------------------------------------------------------------
		// Hook up the toggle listener and set the initial enable state of the sub settings widgets
		//-----------------------------------------------------------------------------------------------------------------
		private void Init()
		{
			// This replaces the serialized reference with the component on this same GameObject,
			// so the inspector value is not the one used.
			_visualStateContainer = GetComponent<UiComponentVisualStateContainer>();
			_autoSyncEnableToggle.onValueChanged.AddListener(OnAutoSyncEnableStateChange);

			// The starting state comes from the stored setting, not from the toggle. Any value
			// above zero counts as enabled. An ISettingsProperty must sit on this GameObject.
			ISettingsProperty masterControl = GetComponent<ISettingsProperty>();
			_container.SetWidgetEnableState(masterControl.Value > 0);
		}

		//-----------------------------------------------------------------------------------------------------------------
		// Show or hide the sub settings widgets that are keyed off of enable state
		//-----------------------------------------------------------------------------------------------------------------
		private void OnAutoSyncEnableStateChange(bool isOn)
		{
			// Init sets only the sub widgets, so this control's own visual state is first updated
			// here, on a toggle change.
			_container.SetWidgetEnableState(isOn);
			_visualStateContainer.SetEnable(isOn);
		}
	}
}
