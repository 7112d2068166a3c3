/*
 * Adapts a SettingUiInterfaceLayerItem to ISettingsProperty without a MonoBehaviour, forwarding
 * title, list and value access to the wrapped item.
 */
namespace Assets.Scripts.UI.GUI.CommonUI.SettingsSelection
{
	public class SettingUiInterfaceLayerItemDecorator : ISettingsProperty
	{
		public SettingUiInterfaceLayerSource.SettingUiInterfaceLayerItem SettingItem;

		public SettingUiInterfaceLayerItemDecorator(SettingUiInterfaceLayerSource.SettingUiInterfaceLayerItem settingItem)
		{
			SettingItem = settingItem;
		}

		public string Title => SettingItem.Title;
		public string TitleSuffix => SettingItem.TitleSuffix;
		public string[] SelectionList => SettingItem.SelectionList;
		public int Value
		{
			get => SettingItem.GetValue();
			set => SettingItem.SetValue(value);
		}

		/// <summary>
		/// Reads the current value through Value and lets the item turn it into a name.
		/// </summary>
		public string SelectionName => SettingItem.SelectionName(Value);
	}
}
