/*
 * A button target that opens the account backup through UserAccountUtils.
 */
using Assets.Scripts.Profile;
using UnityEngine;

namespace Assets.Scripts.UI.GUI.CommonWidgets
{
    public class AccountBackupWidget : MonoBehaviour
    {
        public void Show()
        {
            UserAccountUtils.ShowAccountBackup();
        }
    }
}
