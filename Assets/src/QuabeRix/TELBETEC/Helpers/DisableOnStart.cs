/*
 * Deactivates its own GameObject in Start, after its Awake and OnEnable have run.
 */
using UnityEngine;

namespace QuabeRix.TELBETEC.Helpers
{
    public class DisableOnStart : MonoBehaviour
    {
        void Start()
        {
            gameObject.SetActive(false);
        }
    }  
}
