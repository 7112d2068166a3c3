/*
 * Destroys its own GameObject when Close is called, but only while it is active in the hierarchy.
 */
using UnityEngine;

public class CloseWindowManager : MonoBehaviour
{
    public void Close()
    {
        if (gameObject != null && gameObject.activeInHierarchy)
        {
            Destroy(gameObject);
        }
    }
}
