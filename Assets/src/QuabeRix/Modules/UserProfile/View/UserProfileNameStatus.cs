/*
 * Shows the user's name, email, icon and a status colour, and keeps them current by listening to
 * profile switches, active-user changes, internet availability and user status updates.
 * Subscriptions are made in Awake and removed in OnDestroy. SetUserProfile stores the account that
 * later events read, and UpdateCloudStatus picks the colour. A local account gets the local
 * colour; otherwise the status starts as cloud offline and may be overridden by no internet, or by
 * online when the login is valid. UpdateColours always tints the status icon and tints the name
 * and email only when their option flags are set.
 */
using MaterialUI;
using QuabeRix.TELBETEC.Widgets.ImageCropper;
using UnityEngine;
using UnityEngine.UI;

using Assets.Scripts.Sync;
using Assets.Scripts.Profile;
using Assets.Scripts.Utility;
using Assets.Scripts.Communication.Cloud;
using Assets.Scripts.Graph.Styles.Scriptables;
using RalbeVia;

namespace QuabeRix.Modules.UserProfile.View
{
    public class UserProfileNameStatus : MonoBehaviour
    {

        [Header("Labels")]
        [SerializeField]
        private Text _name = null;

        [SerializeField]
        private Text _email = null;

        [Header("Status")]
        [SerializeField]
        private VectorImage _statusIcon = null;

        [Header("Custom Icons")]
        [SerializeField]
        private VectorImage _defaultIcon = null;

        [SerializeField]
        private Image _userIconImage = null;

        [SerializeField]
        private GameObject _customIcon = null;

        [Header("Colors")]
        [SerializeField]
        private ColourItem _cloudOnlineColour;

        [SerializeField]
        private ColourItem _cloudOfflineColour;

        [SerializeField]
        private ColourItem _localAccountColour;

        [SerializeField]
        private ColourItem _noInternetColour;

        [SerializeField]
        private ColourItem _errorColour;

        [Header("Options")]
        [SerializeField]
        private bool _updateNameColour = true;

        [SerializeField]
        private bool _updateEmailColour = true;

        /// <summary>
        /// Null until SetUserProfile runs; the internet and status handlers return early while it
        /// is null.
        /// </summary>
        private UserAccount _account = null;

        private void Awake()
        {
            SetupNameWidget();
        }

        private void Start()
        {

        }

        private void OnDestroy()
        {
            ProfileController.OnProfileSwitch -= ProfileSwitchUpdate;
            UserAccountsPersistence.OnActiveUserChanged -= OnActiveUserChanged;
            AppSyncServiceSync.onUserStatusUpdate -= OnUserStatusUpdate;
            InternetVerifier.OnAvailabilityChange -= OnInternetAvailabilityChange;
        }

        private void SetupNameWidget()
        {
            ProfileController.OnProfileSwitch += ProfileSwitchUpdate;
            UserAccountsPersistence.OnActiveUserChanged += OnActiveUserChanged;
            InternetVerifier.OnAvailabilityChange += OnInternetAvailabilityChange;
            AppSyncServiceSync.onUserStatusUpdate += OnUserStatusUpdate;
        }

        private void OnInternetAvailabilityChange(bool isAvailable)
        {
            // Losing the connection is shown even before an account is set, while regaining it
            // recomputes the status from the stored account.
            if (!isAvailable)
            {
                UpdateColours(_noInternetColour.Colour);
            }
            else
            {
                if (_account == null)
                {
                    return;
                }
                UpdateCloudStatus();
            }
        }

        private void ProfileSwitchUpdate(object sender, ProfileController.ProfileSwitchEvent profileUpdateEvent)
        {
            SetUserProfile(profileUpdateEvent.NewProfileModel);
        }

        private void OnUserStatusUpdate(ResponseDto<UserStatusModel> status)
        {
            // The status payload is not read; once an account is set, any status update marks it
            // online, then AutoSync may override it.
            if (_account == null)
            {
                return;
            }
            SetCloudAccountOnline();
        }

        private void OnActiveUserChanged(string accountName)
        {
            // Only a change to no active user is handled: the status goes offline and the name
            // shows the generic profile label, while _account keeps the previous account.
            if (!string.IsNullOrEmpty(accountName))
            {
                return;
            }
            SetCloudAccountOffline();
            _name.text = I2.Loc.ScriptLocalization.menu.profile;
        }

        public void SetUserProfile(UserAccount account)
        {
            _account = account;
            _name.text = account.Config.DisplayName;
            _email.text = account.Config.Email;
            // The default icon is shown and the custom one hidden first, so SetIcon only has to
            // switch them when the new account has icon bytes.
            if (_defaultIcon != null)
            {
                _defaultIcon.enabled = true;
            }
            _customIcon.SetActive(false);
            SetIcon(account.Config.IconBytes);
            UpdateCloudStatus();
        }

        private void UpdateCloudStatus()
        {
            // Local accounts get the local colour, and their email line is replaced by a
            // local-account label, overwriting the email set in SetUserProfile.
            if (_account.IsLocalAccount)
            {
                SetNotSyncableColour();
                _email.text = I2.Loc.ScriptLocalization.profile.local_account;
                return;
            }

            // Offline is the starting state: it stays if the internet is up but the login is not
            // valid, and the checks below can only replace it.
            SetCloudAccountOffline();

            if (!InternetVerifier.IsInternetAvailable)
            {
                UpdateColours(_noInternetColour.Colour);
                return;
            }
            
            if (_account.IsCloudLoggedInAndValid)
            {
                SetCloudAccountOnline();
            }
        }

        private void SetIcon(byte[] iconBytes)
        {
            // Without an image target the method returns before touching the custom icon, so the
            // custom icon stays hidden.
            if (_userIconImage == null)
            {
                return;
            }

            if (iconBytes == null || iconBytes.Length == 0)
            {
                _userIconImage.sprite = null;
                return;
            }
            // The custom icon is shown and the default one hidden only when icon bytes are
            // present.
            ImageCropperTextureView.LoadImage(iconBytes, _userIconImage);
            _customIcon.SetActive(true);
            if (_defaultIcon != null)
            {
                _defaultIcon.enabled = false;
            }
        }

        public void SetInError()
        {
            // Only the status icon takes the error colour, while the name and email keep theirs.
            _statusIcon.color = _errorColour.Colour;
        }

        public void SetNotSyncableColour()
        {
            UpdateColours(_localAccountColour.Colour);
        }

        public void SetCloudAccountOnline()
        {
            UpdateColours(_cloudOnlineColour.Colour);
            // With AutoSync off the online colour is replaced at once by the local colour, so a
            // cloud account with AutoSync off looks the same as a local account.
            if (!_account.Config.AutoSync)
            {
                SetNotSyncableColour();
            }
        }

        public void SetCloudAccountOffline()
        {
            UpdateColours(_cloudOfflineColour.Colour);
        }

        private void UpdateColours(Color colour)
        {
            _statusIcon.color = colour;
            if (_updateNameColour)
            {
                _name.color = colour;
            }
            if (_updateEmailColour)
            {
                _email.color = colour;
            }
        }
    }
}
