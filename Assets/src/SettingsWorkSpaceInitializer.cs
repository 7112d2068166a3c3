/*
 * Calls Settings.Initialize when this component awakes, before its Start runs.
 */
using UnityEngine;

public class SettingsWorkSpaceInitializer : MonoBehaviour
{
    void Awake()
    {
        Settings.Initialize();
    }
}
