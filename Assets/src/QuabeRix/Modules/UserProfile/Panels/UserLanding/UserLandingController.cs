using System;
using QuabeRix.Modules.UserProfile.View;
using UnityEngine;
using UnityEngine.UI;

namespace QuabeRix.Modules.UserProfile.Panels.UserLanding
{
    /// <summary>
    /// Shown while no account is active: create a local or a cloud account, or sign in to a known
    /// one; the account made or chosen is reported through OnAccountSelected.
    /// </summary>
    public class UserLandingController : MonoBehaviour
    {
        [SerializeField] private Button _createLocalAccountButton;
        [SerializeField] private Button _createCloudAccountButton;
        [SerializeField] private Button _signInButton;

        public Action<string> OnAccountSelected;

        private UserPanels _userPanels;

        public void Awake()
        {
            _createLocalAccountButton?.onClick.AddListener(() => _userPanels?.ShowCreateAccount(Select, false));
            _createCloudAccountButton?.onClick.AddListener(() => _userPanels?.ShowCreateAccount(Select, true));
            _signInButton?.onClick.AddListener(() => _userPanels?.ShowSignInChoice(Select));
        }

        /// <summary>
        /// The account created or signed in to becomes the active one; the account screens leave
        /// landing mode on that change.
        /// </summary>
        private void Select(RalbeVia.UserAccount account)
        {
            OnAccountSelected?.Invoke(account.Username);
            RalbeVia.UserAccountsPersistence.SetActiveAccount(account.Username, true);
        }

        public void Init(UserPanels userPanels)
        {
            _userPanels = userPanels;
        }
    }
}
