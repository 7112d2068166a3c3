/*
 * Fills a Text with the localized agreement sentence that names the terms of service and the
 * privacy policy, optionally wrapping each name in url tags. The result is run through
 * DialogueSupport for link processing and colouring, and the TextClickController is given a
 * handler that resolves clicked phrases against the same action dictionary.
 */
using System.Collections.Generic;
using Assets.QuabeRix.Modules.CommonTools.Ui;
using UnityEngine;
using UnityEngine.UI;
using static Assets.QuabeRix.Modules.CommonTools.Ui.DialogueSupport;

namespace Assets.Scripts.UI.GUI.CommonUI
{
	public class TermsAndConditionsText : MonoBehaviour
	{
		public TextClickController textClickController;
		public Text text;

		public void Setup(bool linkable = true)
		{
			var dive_signin_register_f_agree_to_tordefens_0_1 = I2.Loc.ScriptLocalization.profile.f_agree_to_tordefens_0_1;
			var dive_profile_terms_of_service = I2.Loc.ScriptLocalization.profile.terms_of_service;
			var dive_profile_privacy_policy = I2.Loc.ScriptLocalization.profile.privacy_policy;

			if (linkable)
			{
				dive_profile_terms_of_service = "<url=\"https://www.vendor.example/pages/terms-of-service/\">" + dive_profile_terms_of_service + "</url>";
				dive_profile_privacy_policy = "<url=\"https://www.vendor.example/pages/privacy-policy/\">" + dive_profile_privacy_policy + "</url>";
			}
			
			// The localized template must use placeholders {0} and {1}; a placeholder index above
			// {1} makes string.Format throw a FormatException.
			var formattedString = string.Format(
			    dive_signin_register_f_agree_to_tordefens_0_1,
				dive_profile_terms_of_service,
				dive_profile_privacy_policy
			);

			// The same dictionary goes to both the processing call and the click handler, so
			// whatever processing records is what clicks look up.
			var actionDict = new Dictionary<string, (string type, string id)>();
			formattedString = DialogueSupport.ProcessURLMailFormattedString(formattedString, actionDict, "4FB5FE");

			// The lambda captures formattedString after the processing step has reassigned it, so
			// clicks are resolved against the processed text.
			textClickController.SetOnClickActions(phrase => { DialogueSupport.TextOnClickProcess(phrase, actionDict, formattedString); }, ">", "</");

			text.text = formattedString;
		}
	}
}
