/*
 * Deactivates its GameObject when the component wakes, is enabled or starts.
 */
using UnityEngine;

public class ShowIfDebug : MonoBehaviour
{
    void Start()
    {
        gameObject.SetActive(false);
    }

    void Awake()
    {
        Start();
    }

    void OnEnable()
    {
        Start();
    }
}
