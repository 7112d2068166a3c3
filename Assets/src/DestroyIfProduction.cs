/*
 * Destroys its own game object at Start, with no condition checked.
 */
using UnityEngine;

public class DestroyIfProduction : MonoBehaviour
{
    void Start()
    {
        Destroy(gameObject);
    }
}
