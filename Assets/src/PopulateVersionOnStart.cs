/*
 * Writes the localized version label followed by Application.version into this GameObject's Text,
 * refreshing when the display language changes and unsubscribing on destroy.
 */
using UnityEngine;
using UnityEngine.UI;

public class PopulateVersionOnStart : MonoBehaviour
{
	// Use this for initialization
	void Start ()
	{
		Settings.displayLanguageChanged += SetVersion;
		SetVersion();
	}

	void OnDestroy ()
	{
		Settings.displayLanguageChanged -= SetVersion;
	}

	private void SetVersion()
	{
		string version = Application.version;
		var textComponent = gameObject.GetComponent(typeof(Text)) as Text;
		if (textComponent != null)
		{
			textComponent.text = I2.Loc.ScriptLocalization.common.version + ": " +version;
		}		
	}
}
