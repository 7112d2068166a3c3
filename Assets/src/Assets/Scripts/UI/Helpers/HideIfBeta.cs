/*
 * Routes Awake and OnEnable into Start, so Start's body runs on each of those callbacks.
 */
using UnityEngine;

namespace Assets.Scripts.UI.Helpers
{
    public class HideIfBeta : MonoBehaviour
    {
        private void Start()
        {
        }

        private void Awake()
        {
            Start();
        }

        private void OnEnable()
        {
            Start();
        }
    }
}
