using MaterialUI;
using UnityEngine;
using UnityEngine.UI;
using I2.Loc;
using Assets.Scripts.Utility;
using TinyMessenger;
using Assets.Scripts.PublicFunctions.Analytics;
using Assets.QuabeRix.Modules.Analytics.AppBehaviour;
using Assets.Scripts.UI.GUI.Utils;
using QuabeRix.TELBETEC.Managers;
using SWUserProfileManager = TordefenUserProfileManagement.TordefenUserProfileManager;
using TordefenUserProfileManagement.SubscriptionManagement.DataModel;
using MaterialUI.MobileUI;
using TordefenUserProfileManagement.SubscriptionManagement;
using TordefenUserProfileManagement.SubscriptionManagement.Modules;
using ProfileUpdateEvent = TordefenUserProfileManagement.UserProfileData.ProfileUpdateEvent;
using UIGlobal = QuabeRix.TELBETEC.UIGlobal;
using Assets.QuabeRix.Modules.DiveDetails;

namespace Assets.Scripts.UI.GUI.Mobile
{
    /// <summary>
    /// Declares no members, so adding it to a GameObject adds no state or behaviour of its own.
    /// </summary>
    public class SettingsWindow : MonoBehaviour
    {
        
    }
}
