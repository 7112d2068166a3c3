/*
 * A MonoBehaviour with empty lifecycle methods and a device identifier helper.
 */
using UnityEngine;

public class awsTester : MonoBehaviour
{
    #region Monobehaviour

    private void Start()
    {
    }

    private void Awake()
    {
    }

    private void Update()
    {
    }

    #endregion Monobehaviour

    private string getDeviceId(string username)
    {
        // Adds the username with no separator.
        return Settings.DeviceUniqueIdentifier + username;
    }
}
