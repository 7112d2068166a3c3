/*
 * Runs the landscape-support setup when the component wakes, and again each time the application
 * resumes from a pause.
 */
using UnityEngine;

namespace Assets.Scripts.UI.Helpers
{
    public class AndroidRotationLockTester : MonoBehaviour
    {
        void Awake() => InitLandscapeSupport();

        void OnApplicationPause(bool pause)
        {
            if ( ! pause) InitLandscapeSupport();
        }

        void InitLandscapeSupport()
        {
        }
    }
}
