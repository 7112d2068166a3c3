/*
 * Logs internet availability changes by subscribing to the verifier's static event before starting
 * its check, so the first reported change is not missed. The check needs an InternetVerifier
 * component on the same GameObject.
 */
using Assets.Scripts.Utility;
using UnityEngine;

namespace Assets.Scripts.TestScenes.TestInternetVerifier
{
    public class InternetVerifierTest : MonoBehaviour
    {
        private void Start()
        {
            InternetVerifier.OnAvailabilityChange += OnAvailabilityChange;

            GetComponent<InternetVerifier>().StartReachableRoutine();
        }

        private void OnAvailabilityChange(bool isOn)
        {
            Debug.Log($"Internet is {isOn}");
        }
    }
}
