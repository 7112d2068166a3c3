/*
 * Binds one checkbox to one graph series type. Initialize reads the saved on/off preference,
 * colours and sets both the material checkbox and the toggle, and localises the label. Later
 * changes to the toggle show or hide the series on the graph view and save the preference.
 * SetMaterialCheckbox must run before UpdateLanguage, because UpdateLanguage writes to the
 * checkbox label.
 */
using System.Collections.Generic;
using MaterialUI;
using UnityEngine;
using UnityEngine.UI;
using I2.Loc;
using Assets.Scripts.Graph.Styles.Scriptables;
using Assets.QuabeRix.Modules.Graph.Models;
using GraphSeriesType = Assets.QuabeRix.Modules.Graphs.DiveGraph.GraphModels.GraphSeriesType;

namespace Assets.QuabeRix.Modules.Graph.Views
{
	public class GraphToggleField : MonoBehaviour
	{
		[SerializeField] private GraphSeriesType _seriesType;
		[SerializeField] private KeyColourList _colourList;
		[SerializeField] private Text _label;
		
		private MaterialCheckbox _materialCheckbox;
		private Toggle _toggle;
		
		private GraphView _graphView;

		public void Initialize(GraphView graphView)
		{
			_graphView = graphView;
			var isToggled = GraphPreferences.GetGraphTogglePreference(_seriesType);
			SetMaterialCheckbox(isToggled);
			SetToggle(isToggled);
			// Removed first, so calling Initialize twice still leaves a single handler.
			Settings.displayLanguageChanged -= UpdateLanguage;
			Settings.displayLanguageChanged += UpdateLanguage;
			UpdateLanguage();
		}

		private void OnDestroy()
		{
			Settings.displayLanguageChanged -= UpdateLanguage;
		}

		public void SetAsValidToggle(Dictionary<GraphSeriesType, bool> validSeriesMap)
		{
			// Series types missing from the map stay shown, and listed ones follow their flag.
			if (validSeriesMap.ContainsKey(_seriesType))
			{
				ToggleEnabled(validSeriesMap[_seriesType]);
			}
			else
			{
				ToggleEnabled(true);
			}
		}

		private void ToggleEnabled(bool isEnabled)
		{
			gameObject.SetActive(isEnabled);
		}

		private void SetMaterialCheckbox(bool activeByDefault)
		{
			_materialCheckbox = GetComponent<MaterialCheckbox>();
			// Series types without a colour key keep the checkbox's existing on colour.
			if (GeneralGraphSeriesDictionaries.GraphColourKeys.ContainsKey(_seriesType))
			{
				_materialCheckbox.onColor = _colourList.GetColour(GeneralGraphSeriesDictionaries.GraphColourKeys[_seriesType]);
			}
			if (activeByDefault)
			{
				_materialCheckbox.TurnOn();
			}
			else
			{
				_materialCheckbox.TurnOff();
			}
		}

		private void SetToggle(bool activeByDefault)
		{
			_toggle = GetComponent<Toggle>();
			// This is set before the listener is added, so restoring the saved preference does not
			// trigger ToggleChanged.
			_toggle.isOn = activeByDefault;
			_toggle.onValueChanged.AddListener(change =>
			{
				ToggleChanged(_toggle);
			});
		}

		private void UpdateLanguage()
		{
			var newLabel = LocalizationManager.GetTranslation(GeneralGraphSeriesDictionaries.SeriesLabelLocalizations[_seriesType]);
			_label.text = newLabel;
			_materialCheckbox.labelText = newLabel;
		}

		private void ToggleChanged(Toggle change)
		{
			// Changes made before Initialize supplies a graph view are ignored, leaving the
			// checkbox, graph and preference untouched.
			if (_graphView == null)
			{
				return;
			}
			// Flips the material checkbox to follow the toggle rather than setting it from isOn.
			_materialCheckbox.Toggle();
			_graphView.ToggleGraphSeriesType(_seriesType, _toggle.isOn);
			GraphPreferences.UpdateGraphTogglePreference(_seriesType, _toggle.isOn);
		}
	}
}
