using UnityEngine;

namespace Assets.Scripts.DiveLogStatistics.Mobile
{
    /// <summary>
    /// The prefab of one statistics category column and the parent its copies are put under.
    /// </summary>
    public class StatsMobileRenderPrefabPackage : MonoBehaviour
    {
        public GameObject StatsCategoryPrefab;
        public Transform StatsCategoryParent;
    }
}
