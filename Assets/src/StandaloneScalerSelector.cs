/*
 * Unity component hooking Awake, which Unity calls once when the object loads.
 */
using UnityEngine;

public class StandaloneScalerSelector : MonoBehaviour
{
    void Awake()
    {
    }
}
