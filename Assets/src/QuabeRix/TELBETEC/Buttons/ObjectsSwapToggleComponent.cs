/*
 * Swaps two groups of objects with the toggle state: every object in group A is active when on,
 * and every object in group B is active when off.
 */
using UnityEngine;

namespace QuabeRix.TELBETEC.Buttons
{
    public class ObjectsSwapToggleComponent : ButtonComponentBase, IToggleable
    {
        [SerializeField]
        private GameObject[] _targetObjectsA;

        [SerializeField]
        private GameObject[] _targetObjectsB;

        public void OnToggle(bool isOn)
        {
            // An empty array leaves its group untouched.
            foreach (GameObject go in _targetObjectsA)
            {
                go.SetActive(isOn);
            }

            foreach (GameObject go in _targetObjectsB)
            {
                go.SetActive(!isOn);
            }
        }
    }
}
