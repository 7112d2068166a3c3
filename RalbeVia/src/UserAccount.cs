/*
 * Wraps a per-user config model and exposes most account state as properties that read and write
 * through to it, plus a few fields held on the object itself. The constructor does not set Config,
 * so Config must be assigned before any Config-backed property is used. The login checks combine
 * values from the config with the temporary credentials stored on this object.
 */
using System;
using Amazon.SecurityToken.Model;
using CalraTo;

namespace RalbeVia
{
    public class UserAccount
    {
        public UserAccountConfigModel Config;

        public string Username;
        public string DeviceId;
        public Credentials TemporaryCredentials;

        public string AlbeviaToken
        {
            get { return Config.AlbeviaToken; }
            set { Config.AlbeviaToken = value; }
        }

        public bool IsLocalAccount
        {
            get
            {
                return Config.IsLocalAccount;
            }
        }

        public bool IsCloudAccount
        {
            get
            {
                return Config.IsCloudAccount;
            }
        }

        public bool IsWorkingOnline
        {
            get { return Config.WorkOnline; }
            set { Config.WorkOnline = value; }
        }

        public bool IsCloudLoggedInAndValid
        {
            get
            {
                // cheap checks first
                if (!IsCloudAccount)
                    return false;

                // This online check is what separates this property from
                // IsCloudAccountAuthenticated below.
                if (!IsWorkingOnline)
                    return false;

                if (string.IsNullOrEmpty(Config.AuthWebToken))
                    return false;

                if (string.IsNullOrEmpty(IdentityId))
                    return false;

                // Temporary credentials live on this object, not in Config, so this check fails
                // until they are assigned.
                if (TemporaryCredentials == null)
                    return false;

                return true;
            }
        }

        public bool IsCloudAccountAuthenticated
        {
            get
            {
                // cheap checks first
                return IsCloudAccount &&
                    !string.IsNullOrEmpty(Config.AuthWebToken) &&
                    !string.IsNullOrEmpty(IdentityId) &&
                    TemporaryCredentials != null;
            }
        }

        public string Token
        {
            get { return Config.AuthWebToken; }
            set { Config.AuthWebToken = value; }
        }

        public string IdentityId
        {
            get { return Config.IdentityId; }
            set { Config.IdentityId = value; }
        }

        public ServiceCredentials Credentials
        {
            get
            {
                // A new snapshot on every read; reassigning its fields does not change this
                // account.
                return new ServiceCredentials
                {
                    UserName = Username,
                    IdentityId = IdentityId,
                    Token = Token,
                    TemporaryCredentials = TemporaryCredentials,
                };
            }
        }

        internal UserAccount(string userName)
        {
            Username = userName;
            // Uses the static prefix's value at construction time, e.g. user bob becomes
            // UniqueDeviceIdbob; later changes to the prefix leave existing accounts unchanged.
            DeviceId = UniqueDeviceId + Username;
        }

        public DateTime SyncLastKnownModifiedDateTimeAssumeUtc
        {
            get
            {
                uint timestamp = Config.LastModifiedSyncTimeStamp;

                DateTime dt = (default(DateTime)).FromUnixTimeStamp(timestamp);
                // SpecifyKind only relabels the kind as UTC; it does not shift the clock value.
                DateTime utc = DateTime.SpecifyKind(dt, DateTimeKind.Utc);

                return utc;
            }
            set
            {
                Config.LastModifiedSyncTimeStamp = value.ToUnixTimeStamp();
            }
        }

        /// <summary>
        /// Public and mutable; each account reads it once, in the constructor.
        /// </summary>
        public static string UniqueDeviceId = "UniqueDeviceId";
    }
}
