/*
 * Switches every GameObject in a serialized array on or off together, in array order.
 */
using UnityEngine;

namespace Assets.QuabeRix.Modules.CommonTools.Ui {
    public class EnableGameObjectGroup : MonoBehaviour {
        [SerializeField] private GameObject[] _gameObjects;

        public void SetActive(bool setActive) {
            foreach(GameObject gameObject in _gameObjects) {
                gameObject.SetActive(setActive);
            }
        }
    }
}
