/*
 * Static helpers for dive-detail fields. SetupDiveDetailsInputField attaches a callback to the end
 * of a field's edit. OnTankValueChanged writes an edited tank pressure back into an XML node of
 * the dive log. It reads the MaterialInputField text and converts it from Settings.TankUnit in the
 * current culture into a culture-invariant PSI string. It then stamps the node's timestamp and
 * pushes the dive log details to the local cache.
 */
using Assets.Scripts.DiveLog.DataModel;
using Assets.Scripts.Persistence.LocalCache;
using Assets.Scripts.Persistence.Legacy.XMLRecords.Records;
using Assets.Scripts.Utility;
using MaterialUI;
using System.Globalization;
using UnityEngine;
using UnityEngine.UI;
using static LogManager;

namespace Assets.Scripts.UI.DiveDetails
{
	public class DiveDetailTankFieldUtil
	{
        private const int InvalidPressure = -1;

        public static void SetupDiveDetailsInputField(
			GameObject inputField, System.Action action)
		{
			// A null GameObject and a GameObject without an InputField both end up in the error
			// branch. The log message names the object when there is one.
			var field = inputField != null ? inputField.GetComponent<InputField>() : null;
			if (field != null)
			{
				field.onEndEdit.AddListener(delegate { action.InvokeIfNotNull(); });
			}
			else
			{
				string msg = "SetupDiveDetailsInputField() inputField not set";
				if (inputField != null)
				{
					msg = inputField.name + " does not have an InputField component to add event";
				}
				Debug.LogError(msg);
			}
		}

		/// <summary>
		/// Returns early after logging when the field, the node or the MaterialInputField is
		/// missing. It also returns early when the text already equals the node value, so the cache
		/// is written only on a real change.
		/// </summary>
		public static void OnTankValueChanged(GameObject tank_inputField, XMLNode targetNode, DiveLog.DataModel.DiveLog diveLog, ILocalCache cache)
		{
			GameObject inputField = tank_inputField;
			XMLNode recordNode = targetNode;

			if (inputField == null)
			{
				Trace("DiveDetailsWindowUI.cs - updateRecordValues(input_field, XMLNode) - has no input_field to set",
								 LOGLEVEL.WARNING);
				return;
			}

			if (recordNode == null)
			{
				Trace("record_node_to_update is null: " + inputField.name, LOGLEVEL.ERROR);
				return;
			}

			MaterialInputField inputFieldUI = inputField.GetComponent<MaterialInputField>();

			if (inputFieldUI == null)
			{
				Trace("no InputField is attached to: " + inputField.name, LOGLEVEL.WARNING);
				return;
			}
			var inputFieldText = inputFieldUI.inputText;

			//only update value if changed
			if (recordNode.Value == inputFieldText.text)
			{
				return;
			}

			//if they clear the field, do it straight away 
			if (inputFieldText.text == string.Empty)
			{
				recordNode.Value = string.Empty;
			}

			var valueToSet = UnitConverter.ConvertUserGasInput_ToCultureInvariantPsiStringForStorage(
				inputFieldText.text, Settings.TankUnit, CultureInfo.CurrentCulture);

			recordNode.Value = valueToSet;
			recordNode.UpdateTimestamp();

			cache.UpdateDiveLogDetails(diveLog.DiveLogDetails);
		}	
	}
}
