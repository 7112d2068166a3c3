/*
 * Opens the contact page in the system browser with the given diagnostic text in the
 * additional-information query parameter, logging the link first; if opening throws, the error is
 * logged rather than rethrown.
 */
using System;
using UnityEngine;

namespace Assets.Scripts.Utility.ContactUs {
    class ContactUs {
        public static void OpenContactUsWithDiagnosticData(string diagnosticInformation) {
            try {
                string contactLink = $"https://www.contact.example/pages/contact/?additional-information={diagnosticInformation}";
                Debug.Log($"Opening contact us with diagnostic data: \n{contactLink}");
                Application.OpenURL(contactLink);
            } catch (Exception e) {
                Debug.Log("Exception when trying to open contact Us " + e.Message);
            }
        }
    }
}
