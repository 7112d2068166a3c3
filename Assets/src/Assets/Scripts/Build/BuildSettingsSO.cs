/*
 * Holds build metadata in an asset that the CreateAssetMenu attribute makes creatable from the
 * editor's Assets menu, with the fields set in the inspector.
 */
using UnityEngine;

namespace Assets.Scripts.Build
{
    [CreateAssetMenu(menuName = "Tordefen/Build/Build Settings")]
    public class BuildSettingsSO: ScriptableObject
    {
        public bool Show;
        public string CommitNumber;
        public string BuildNumber;
        public string Version;
        public long BuildTime;
        public string CodeName;
    }
}
