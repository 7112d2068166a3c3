// Local replacement for the cloud's storage: users, sessions and each user's synced data, kept in one JSON file of the data folder.
using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace CloudServer
{
    public class CloudUser
    {
        public string Email;
        public string Password;
        public string IdentityId;
        public bool Verified;
        public string Token;
        public int VerificationsSent;
        public int RecoveriesSent;
    }

    public class UserCloudData
    {
        public Dictionary<string, JObject> DiveLogs = new Dictionary<string, JObject>();
        public Dictionary<string, JObject> Details = new Dictionary<string, JObject>();
        public Dictionary<string, JObject> Deletes = new Dictionary<string, JObject>();
        public Dictionary<string, JObject> LogData = new Dictionary<string, JObject>();
        /// <summary>
        /// Neptune tables: table name, then row id, then the row (values and their timestamps).
        /// </summary>
        public Dictionary<string, Dictionary<string, TableRow>> Tables = new Dictionary<string, Dictionary<string, TableRow>>();
        public JObject SyncStatus;
        public List<string> Backups = new List<string>();
    }

    public class TableRow
    {
        public Dictionary<string, JToken> Values = new Dictionary<string, JToken>();
        public Dictionary<string, long> Timestamps = new Dictionary<string, long>();
    }

    public class CloudState
    {
        public Dictionary<string, CloudUser> Users = new Dictionary<string, CloudUser>();
        public Dictionary<string, string> AccessKeys = new Dictionary<string, string>();
        public Dictionary<string, UserCloudData> Data = new Dictionary<string, UserCloudData>();
    }

    public class CloudStore
    {
        private readonly string _folder;
        private readonly string _file;
        public readonly object Lock = new object();
        public CloudState State { get; }

        public CloudStore(string folder)
        {
            _folder = folder;
            Directory.CreateDirectory(folder);
            _file = Path.Combine(folder, "cloud_state.json");
            State = File.Exists(_file) ? JsonConvert.DeserializeObject<CloudState>(File.ReadAllText(_file)) : new CloudState();
        }

        public UserCloudData DataOf(string identityId)
        {
            if (!State.Data.TryGetValue(identityId, out var data))
            {
                data = State.Data[identityId] = new UserCloudData();
            }
            return data;
        }

        /// <summary>
        /// The developer options that the cloud's operators gave a user: the data folder's dev_options.json maps
        /// the user's email to the options text (for example "MCPLevel:5" or "[ver,sharedb]"); null when none.
        /// </summary>
        public string DevOptionsOf(string identityId)
        {
            var file = Path.Combine(_folder, "dev_options.json");
            if (!File.Exists(file)) return null;
            var options = JsonConvert.DeserializeObject<Dictionary<string, string>>(File.ReadAllText(file));
            foreach (var user in State.Users.Values)
            {
                if (user.IdentityId == identityId && options.TryGetValue(user.Email, out var text)) return text;
            }
            return null;
        }

        public void Save()
        {
            File.WriteAllText(_file, JsonConvert.SerializeObject(State, Formatting.Indented));
        }

        public JObject SaveBackup(string identityId, string fileName, byte[] bytes)
        {
            lock (Lock)
            {
                var folder = Path.Combine(_folder, "backups", identityId);
                Directory.CreateDirectory(folder);
                File.WriteAllBytes(Path.Combine(folder, fileName), bytes);
                DataOf(identityId).Backups.Add(fileName);
                Save();
                return JObject.FromObject(new { stored = fileName, size = bytes.Length });
            }
        }
    }
}
