/*
 * Holds inspector-assigned UI references for showing local and online dive counts, last sync time,
 * socket status and a status message, with no behaviour of its own.
 */
using QuabeRix.TELBETEC.Widgets;
using UnityEngine;
using UnityEngine.UI;

namespace QuabeRix.Modules.UserProfile.Panels.UserAccount
{
    public class UserDataSet : MonoBehaviour
    {
        public LabelValueWidget TotalLocalDiveLogs;
        public LabelValueWidget TotalOnlineDives;
        public LabelValueWidget LastSyncTime;
        public LabelValueWidget SocketStatusMessage;
        public Text StatusMessage;
    }
}
