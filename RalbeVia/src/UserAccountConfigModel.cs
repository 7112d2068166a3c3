/*
 * Holds one account's persisted settings as a JSON-serialized object. Plain fields such as names,
 * email, identity, version and database file name serialize directly. Most sync and online
 * settings live in the OnlineData dictionary behind typed properties marked JsonIgnore. Those
 * setters write into OnlineData and then invoke the Save callback, which the persistence layer
 * assigns after loading or creating the model. A model whose Save is unassigned changes only in
 * memory. The icon and database paths are both derived from DataPath.
 */
using Newtonsoft.Json;
using CalraTo;
using System;
using System.Collections.Generic;
using System.IO;

namespace RalbeVia
{
    public class UserAccountConfigModel
    {
        public const int CURRENT_VERSION = 1;
        /// <summary>
        /// The constructor trims and lowercases the name, so " Ann " is stored as "ann". JSON
        /// deserialization goes through that constructor as well.
        /// </summary>
        public readonly string AccountName;
        public string DisplayName;
        public string Email;
        public string IdentityId;
        /// <summary>
        /// If this value is set, this local account became corrupt at some point and needs to become obsolete
        /// </summary>
        public bool IsCorruptAccount;
        /// <summary>
        /// Timestamp of the last analytics update
        /// </summary>
        public string LastAnalyticsUpdateInUnix;

        private const string IconFileName = "icon.png";
        public const string WORK_ONLINE = "WorkOnline";
        public const string AUTO_SYNC = "AutoSync";
        public const string LAST_MODIFIED_SYNC_TIMESTAMP = "LastModifiedSyncTimeStamp";
        public const string SYNC_CHANGE_COUNT = "SyncChangeCount";
        public const string MONTHLY_CREDENTIAL_TOKEN = "WebAuthToken";
        public const string KNOWN_REMOTE_DIVE_COUNT = "KnownRemoteDiveCount";
        public const string LAST_SIGNIN_TIMESTAMP = "LastSignInTimeStamp";
        public const string SYNCING_STATE = "SyncingState";
        public const string ANALYTICS_AGREEMENT = "AnalyticsAgreement";
        public const string ALBEVIA_AGREEMENT = "AlbeviaAgreement";
        public const string ALBEVIA_TOKEN = "AlbeviaToken";
        public const string ALBEVIA_STATE = "AlbeviaState";
        /// <summary>
        /// The getter always recomputes the users root joined with AccountName, and the setter
        /// discards its value, so assigning DataPath never changes it.
        /// </summary>
        [JsonIgnore]
        public string DataPath
        {
            get
            {
                return Path.Combine(UserAccountsPersistence.DefaultUsersPath, AccountName);
            }
            set
            { }
        }
        public int Version = CURRENT_VERSION;
        public string DatabaseFileName = ProfileDirectory.DATABASE_FILE_NAME;
        /// <summary>
        /// After a JSON round trip, values in this object-typed dictionary come back as JSON
        /// primitives, for example integers as long. That is why Get converts instead of casting.
        /// </summary>
        public Dictionary<string, object> OnlineData = new Dictionary<string, object>();
        public UserAccountConfigModel(string accountName)
        {
            AccountName = accountName.Trim().ToLowerInvariant();
        }
        /// <summary>
        /// Convert.ChangeType turns a long 5 read back from JSON into an int 5. A missing key
        /// yields default(T): false, 0 or null.
        /// </summary>
        public T Get<T>(Dictionary<string, object> dict, string key)
        {
            if (dict.ContainsKey(key))
            {
                return (T)Convert.ChangeType(dict[key], typeof(T));
            }

            return default(T);
        }
        /// <summary>
        /// Every typed property setter funnels through here, so each assignment rewrites the whole
        /// profile file when Save is set.
        /// </summary>
        public void Set<T>(Dictionary<string, object> dict, string key, T value)
        {
            dict[key] = value;
            Save?.Invoke();
        }
        public bool HasKey(Dictionary<string, object> dict, string key)
        {
            return dict.ContainsKey(key);
        }
        [JsonIgnore]
        public byte[] IconBytes
        {
            // The file is checked and read on every access. Assigning null is ignored, so
            // DeleteIcon is the only way to remove the icon.
            get => File.Exists(Path.Combine(DataPath, IconFileName)) ? File.ReadAllBytes(Path.Combine(DataPath, IconFileName)) : null;
            set
            {
                if (value != null)
                {
                    File.WriteAllBytes(Path.Combine(DataPath, IconFileName), value);
                }
            }
        }

        public void DeleteIcon()
        {
            if (File.Exists(Path.Combine(DataPath, IconFileName)))
            {
                File.Delete(Path.Combine(DataPath, IconFileName));
            }
        }

        [JsonIgnore]
        public string DatabaseFilePath => Path.Combine(DataPath, DatabaseFileName);

        public T Get<T>(string key)
        {
            return Get<T>(OnlineData, key);
        }
        public void Set<T>(string key, T value)
        {
            Set(OnlineData, key, value);
        }
        public bool HasKey(string key)
        {
            return HasKey(OnlineData, key);
        }

        /// <summary>
        /// An account counts as a cloud account purely by having a non-empty Email.
        /// </summary>
        [JsonIgnore]
        public bool IsCloudAccount => !string.IsNullOrEmpty(Email); 
        [JsonIgnore]
        public bool IsLocalAccount => !IsCloudAccount; 

        /// <summary>
        /// A missing key reads as false, since Get returns default(bool).
        /// </summary>
        [JsonIgnore]
        public bool WorkOnline
        {
            get => Get<bool>(WORK_ONLINE);
            set { Set(WORK_ONLINE, value); }
        }
        [JsonIgnore]
        public bool AutoSync
        {
            get => Get<bool>(AUTO_SYNC);
            set => Set(AUTO_SYNC, value);
        }
        [JsonIgnore]
        public uint LastModifiedSyncTimeStamp
        {
            get => Get<uint>(LAST_MODIFIED_SYNC_TIMESTAMP);
            set => Set(LAST_MODIFIED_SYNC_TIMESTAMP, value);
        }
        [JsonIgnore]
        public int SyncChangeCount
        {
            get => Get<int>(SYNC_CHANGE_COUNT);
            set => Set(SYNC_CHANGE_COUNT, value);
        }

        /// <summary>
        /// Credentialing of the user 
        /// </summary>
        [JsonIgnore]
        public string AuthWebToken
        {
            // Never returns null: a missing key or stored null reads as "".
            get
            {
                var webToken = Get<string>(MONTHLY_CREDENTIAL_TOKEN);
                return webToken != null ? webToken : "";
            }
            set
            {
                // Null is normalized to "" before storing, so the key is always present after any
                // assignment.
                if (string.IsNullOrEmpty(value))
                    value = "";
                Set(MONTHLY_CREDENTIAL_TOKEN, value);
            }
        }
        [JsonIgnore]
        public int KnownRemoteDiveCount
        {
            get => Get<int>(KNOWN_REMOTE_DIVE_COUNT);
            set => Set(KNOWN_REMOTE_DIVE_COUNT, value);
        }
        [JsonIgnore]
        public uint LastSignInTimeStamp
        {
            get => Get<uint>(LAST_SIGNIN_TIMESTAMP);
            set => Set(LAST_SIGNIN_TIMESTAMP, value);
        }
        [JsonIgnore]
        public int SyncState
        {
            get => Get<int>(SYNCING_STATE);
            set => Set(SYNCING_STATE, value);
        }

        /// <summary>
        /// Analytics Consent is now per user account (client sdk in this context)
        /// </summary>
        [JsonIgnore]
        public ConsentRecord AnalyticsAgreement
        {
            // The consent record is nested as a JSON string inside OnlineData. A missing, empty or
            // unparseable string reads as null.
            get
            {
                var jsonString = Get<string>(ANALYTICS_AGREEMENT);
                if (string.IsNullOrEmpty(jsonString))
                    return null;

                try
                {
                    return JsonConvert.DeserializeObject<ConsentRecord>(jsonString);
                }
                catch
                {
                    return null;
                }
            }
            set
            {
                if (value == null)
                {
                    // Removing the key bypasses Set, so Save is invoked here to write the cleared
                    // consent to disk.
                    OnlineData.Remove(ANALYTICS_AGREEMENT);
                    Save?.Invoke();
                }
                else
                {
                    var jsonString = JsonConvert.SerializeObject(value);
                    Set(ANALYTICS_AGREEMENT, jsonString);
                }

            }
        }
        [JsonIgnore]
        public AlbeviaUserData AlbeviaUserData
        {
            // When nothing is stored, the getter assigns a fresh default instance through the
            // setter, which serializes and saves it, and then re-enters itself to deserialize that
            // string. Every read returns a newly deserialized copy, so edits to the returned
            // object are kept only if it is assigned back.
            get
            {
                var jsonString = Get<string>(ALBEVIA_AGREEMENT);
                if (string.IsNullOrEmpty(jsonString))
                {
                    AlbeviaUserData = new AlbeviaUserData();
                    return AlbeviaUserData;
                }

                try
                {
                    return JsonConvert.DeserializeObject<AlbeviaUserData>(jsonString);
                }
                catch
                {
                    return null;
                }
            }
            set
            {
                // Removing the key here does not invoke Save, so the removal reaches disk only
                // with a later save.
                if (value == null)
                {
                    OnlineData.Remove(ALBEVIA_AGREEMENT);

                }
                else
                {
                    var jsonString = JsonConvert.SerializeObject(value);
                    Set(ALBEVIA_AGREEMENT, jsonString);

                }

            }
        }
        /// <summary>
        /// Reads as null when the key is absent.
        /// </summary>
        [JsonIgnore]
        public string AlbeviaToken
        {
            get => Get<string>(ALBEVIA_TOKEN);
            set => Set(ALBEVIA_TOKEN, value);
        }
        [JsonIgnore]
        public string AlbeviaState
        {
            get => Get<string>(ALBEVIA_STATE);
            set => Set(ALBEVIA_STATE, value);
        }

        /// <summary>
        /// Computed on every read from the stored LastModifiedSyncTimeStamp.
        /// </summary>
        [JsonIgnore]
        public DateTime LastModifiedSyncDateTime => DateTimeExtensions.FromUnixTimeStamp(new DateTime(), LastModifiedSyncTimeStamp);

        /// <summary>
        /// The persistence layer assigns this delegate in Load and CreateNewUser to write the model
        /// back to its user_&lt;name&gt;.json file. JsonIgnore keeps the delegate out of the JSON.
        /// </summary>
        [JsonIgnore]
        public Action Save { get; internal set; }


    }
}
