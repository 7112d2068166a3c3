using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Amazon.SecurityToken.Model;
using Assets.Scripts.Communication.Cloud;
using Assets.Scripts.Sync;
using Assets.QuabeRix.Modules.Location.LocationCore.Geolocations.DiveSites.Persistence;
using Assets.QuabeRix.Modules.Location.LocationCore.Models;
using quaritor.Neptune.Integrations.Sync;
using quaritor.Neptune.Pipeline;
using Assets.QuabeRix.Modules.UserProfile.Panels.ManageUserAccount;
using CloudServer;
using MaterialUI;
using QuabeRix.Modules.UserProfile;
using RalbeVia;
using Assets.Scripts.Profile;
using Assets.QuabeRix.Modules.UserProfile.AccountList;
using Assets.Scripts.Persistence.LocalCache;
using QuabeRix.Modules.UserProfile.Panels.AccountManagerFleet;
using QuabeRix.Modules.UserProfile.Panels.UserAccountMainController;
using QuabeRix.Neptune.Sync;
using QuabeRix.TELBETEC.Frames;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Enterprise.Tests
{
    /// <summary>
    /// xUnit never runs two test classes of one collection at the same time. These tests change
    /// process-wide state (the engine loop's statics, Application.DataRoot, environment variables),
    /// so they share the "Engine" collection.
    /// </summary>
    [Collection("Engine")]
    public class AccountsTests : IDisposable
    {
        private readonly string _root;
        private readonly LocalCloudServer _cloud;

        public AccountsTests()
        {
            // The folder name holds a new Guid, and xUnit builds a new instance for each test, so
            // databases, data folders and the cloud's state file never carry over between tests.
            _root = Path.Combine(Path.GetTempPath(), "accounts-tests-" + Guid.NewGuid().ToString("N"));
            Application.DataRoot = _root;
            // The users folder is created right after the data root is set, so that it lands under
            // this test's folder before any account is created or listed.
            Directory.CreateDirectory(UserAccountsPersistence.DefaultUsersPath);
            // The server keeps its state under _root/cloud, and tests read cloud_state.json there
            // to check what reached it. Its base URL goes into CloudEndpoints for code called in
            // this process. Runs of the app get the address through an environment variable
            // instead (see RunApp).
            _cloud = new LocalCloudServer(Path.Combine(_root, "cloud"));
            _cloud.Start();
            CloudEndpoints.BaseUrl = _cloud.BaseUrl;
        }

        public void Dispose()
        {
            // a run of the app has one profile controller: the next test's one is alone on the session events
            ProfileController.ClearEvents();
            // The session refresh callbacks are static delegates; nulling them keeps a handler set
            // in this test from firing in the next one.
            LambdAuthLogin.OnSessionRefreshSuccess = null;
            LambdAuthLogin.OnSessionRefreshFailed = null;
            _cloud.Dispose();
            CloudEndpoints.BaseUrl = null;
        }

        // runs the engine's frames until the callback has been called
        private static T Wait<T>(Action<Action<T>> start)
        {
            // Code started below may post continuations to the engine's main-thread context, and
            // only RunFrame pumps that context. So the loop runs frames until the result arrives;
            // without them those continuations would never run.
            EngineLoop.EnsureInit();
            var done = new TaskCompletionSource<T>();
            // TrySetResult ignores every call after the first, so a callback passed as both
            // success and failure handler (as SignedIn does), or one called twice, cannot throw
            // here.
            start(result => done.TrySetResult(result));
            // At most 2000 frames with a 5 ms sleep each, so at least about 10 s of wall time pass
            // before the assertion fails with "no answer". The sleep gives background threads and
            // the local server time to work between frames.
            for (int i = 0; i < 2000 && !done.Task.IsCompleted; i++)
            {
                EngineLoop.RunFrame();
                Thread.Sleep(5);
            }
            Assert.True(done.Task.IsCompleted, "no answer");
            return done.Task.Result;
        }

        private static T Pump<T>(Func<Task<T>> start)
        {
            // If the task faults or is cancelled, task.Result throws inside the continuation and
            // done is never called. Wait then ends with its "no answer" failure rather than the
            // task's own exception.
            return Wait<T>(done => start().ContinueWith(task => done(task.Result)));
        }

        // an account on the sign-in stand-in, verified and signed in: its session
        private static (string token, Credentials credentials, string identityId) SignedIn(string email, string password)
        {
            // Register and send-verification pass done as both their success and failure callback.
            // The test only needs each call to finish, and the string it answers is dropped.
            Wait<string>(done => LambdAuthLogin.InvokeRegister(email, password, done, done));
            Wait<string>(done => LambdAuthLogin.InvokeSendVerification(email, done, done));
            // A failed login answers three nulls instead of leaving Wait to time out, so the
            // caller gets null credentials and fails later, where they are used.
            return Wait<(string, Credentials, string)>(done => LambdAuthLogin.InvokeLoginWithPassword(email, password, "device",
                (token, credentials, identityId) => done((token, credentials, identityId)), failure => done((null, null, null))));
        }

        private static DeltaDTO Row(string id, long modifiedAt, long deletedAt)
        {
            // Each column's timestamp equals modified_at. A deletedAt of -1 marks a live row and a
            // positive value a deleted one, as the query test's expectations show: b, deleted at
            // 150, comes back only from the deleted query.
            var row = new DeltaDTO { NId = id };
            row.Updates["$.Name"] = "site " + id;
            row.Updates["modified_at"] = modifiedAt;
            row.Updates["deleted_at"] = deletedAt;
            foreach (var key in new[] { "Name", "modified_at", "deleted_at" }) row.UnixTimeStamps[key] = modifiedAt;
            return row;
        }

        // a screen as its scene holds it: the stand-in wires the panel's fields, and the widgets get the
        // MaterialUI parts the panel asks them for
        private static T Screen<T>() where T : MonoBehaviour
        {
            // Turns on field wiring for AddComponent calls from here on, so the panel's null
            // serialized fields get child objects, as its scene would have given them.
            EngineLoop.WireSerializedFields = true;
            var root = new GameObject(typeof(T).Name);
            // The root stays inactive while the panel is added and dressed, so its widgets already
            // carry their MaterialUI parts when activation enables it. The RunFrame after
            // activation runs its Start.
            root.SetActive(false);
            var panel = root.AddComponent<T>();
            Dress(root);
            root.SetActive(true);
            EngineLoop.RunFrame();
            return panel;
        }

        private static void Dress(GameObject root)
        {
            // Passing true includes inactive children, so wired widgets under inactive objects are
            // dressed too. Each button also gets a child named Label with a TextMeshProUGUI;
            // SetParent with false keeps the child's local position, rotation and scale.
            foreach (var field in root.GetComponentsInChildren<InputField>(true)) field.gameObject.AddComponent<MaterialInputField>();
            foreach (var button in root.GetComponentsInChildren<Button>(true))
            {
                button.gameObject.AddComponent<MaterialButton>();
                new GameObject("Label").AddComponent<TextMeshProUGUI>().transform.SetParent(button.transform, false);
            }
        }

        /// <summary>
        /// Five levels up from the test binary's folder, to the app's Resources. PickingAnAccount
        /// sets this as Application.ResourcesRoot only while it opens a menu whose prefab is loaded
        /// from there.
        /// </summary>
        private static readonly string AppResources = Path.Combine(AppContext.BaseDirectory, "../../../../../Assets/Resources");

        /// <summary>
        /// Reads an instance field, public or not, by name. GetField returns null for a name it
        /// can't find, and the call then throws NullReferenceException; private fields declared on
        /// base classes are not found with these flags.
        /// </summary>
        private static TField Field<TField>(object owner, string name) =>
            (TField)owner.GetType().GetField(name, System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Instance).GetValue(owner);

        private static void Frames(int count)
        {
            // Each frame is followed by a 5 ms sleep so threads and HTTP work outside the loop can
            // progress. Frames(200) therefore takes at least a second of wall time, while game
            // time advances one frame duration per frame.
            for (int i = 0; i < count; i++) { EngineLoop.RunFrame(); Thread.Sleep(5); }
        }

        // the services as Main builds them (InitUserProfileAndCloud, InitAutoSyncController, InitProfileController)
        private sealed class App
        {
            /// <summary>
            /// Field initializers run before the constructor body, so Accounts, Db, Cloud and
            /// Profiles already exist when the constructor wires the other services to them.
            /// </summary>
            public readonly UserAccounts Accounts = new UserAccounts();
            public readonly QuabeRix.Neptune.NSQLLite.SQLiteConnectionReference Db = new QuabeRix.Neptune.NSQLLite.SQLiteConnectionReference();
            public readonly CloudService Cloud = new CloudService();
            public readonly ILocalCache Cache;
            public readonly SWCNeptuneSync Neptune;
            public readonly Assets.Scripts.Sync.SyncV4.SyncThreadController Threads;
            public readonly SyncController Sync;
            public readonly ProfileController Profiles = new ProfileController();

            public App()
            {
                RalbeVia.UserAccount.UniqueDeviceId = Settings.DeviceUniqueIdentifier;
                Cloud.Initialize();
                // Each step takes services built before it. The cache and Neptune's store share
                // the one connection reference Db, the thread controller needs the cloud, cache
                // and Neptune sync, and the sync controller needs the threads. The profile
                // controller is initialized last, with all of them.
                Cache = LocalCacheInitializer.CreateNewLocalCache(Db);
                Neptune = new SWCNeptuneSync(new QuabeRix.Neptune.NSQLLite.SWCNSQL(Db).NSQL);
                Threads = new Assets.Scripts.Sync.SyncV4.SyncThreadController(Cloud, Cache, Neptune);
                Sync = new SyncController(Threads, Cache, Cloud);
                Profiles.Initialize(Cache, Accounts, Sync, Db);
            }
        }

        [Fact]
        public void PickingAnAccountSwitchesTheDatabaseAndTheNextStartOpensIt()
        {
            var app = new App();
            var alice = UserAccountFunctions.ConfirmCreateAccount(app.Accounts, "Alice", string.Empty, false);
            var bobby = UserAccountFunctions.ConfirmCreateAccount(app.Accounts, "Bobby", string.Empty, false);
            // Both accounts are local only; the first is marked active, so the first start must
            // open it.
            UserAccountsPersistence.SetActiveAccount(alice.Username, false);
            var switched = new List<ProfileController.ProfileSwitchEvent>();
            ProfileController.OnProfileSwitch += (sender, e) => switched.Add(e);

            // Builds the main screen as a start of the app would: a wired panel, then its
            // services, then StartLastActiveUser. The test expects that call to open the account
            // that the users folder marks active.
            UserAccountMainController Start(App running)
            {
                var main = Screen<UserAccountMainController>();
                main.Init(running.Profiles, running.Accounts, running.Threads, running.Cache, new FrameController(new FrameStackController(), new FrameLookup()));
                main.StartLastActiveUser();
                return main;
            }
            var first = Start(app);
            // 200 frames let the switch's asynchronous work finish. The last switch event, not the
            // first, must name the active account.
            Frames(200);
            Assert.Equal(alice.Username, switched.Last().NewProfileModel.Username);

            // the header's accounts menu opens the account manager fleet (its prefab from the app's Resources)
            Application.ResourcesRoot = AppResources;
            first.UserProfileHubView.Open();
            Application.ResourcesRoot = null;
            var fleet = UnityEngine.Object.FindObjectsOfType<AccountManagerFleet>().Last();
            var row = fleet.UserList.GetComponentsInChildren<AccountListItemView>().Single(r => r.AccountName == bobby.Username);
            // The click is simulated by invoking the row's private button's onClick, which runs
            // its persistent listeners and then its run-time ones. The 400 frames give the switch
            // to the second account time to finish closing one database and opening the other.
            Field<Button>(row, "_selectButton").onClick.Invoke();
            Frames(400);

            Assert.Equal(bobby.Username, switched.Last().NewProfileModel.Username);
            first.UserProfileHubView.Close();
            Assert.False(first.UserProfileHubView.IsOpen());
            var bobbyDb = ProfileDirectory.GetDataServicePath(bobby.Username);
            // GetFullPath on both sides keeps relative segments or separators from making equal
            // paths unequal; the open connection must be the second account's database.
            Assert.Equal(Path.GetFullPath(bobbyDb), Path.GetFullPath(app.Db.Connection.DatabasePath));
            // The test expects the switch to leave a backup of the database it opened, and a
            // schema version above zero, meaning the database was brought up to date.
            Assert.NotEmpty(DatabaseBackupUtil.CreateBackupInfoList(bobbyDb, DatabaseBackupUtil.DefaultBackupIntervalsInDays));
            Assert.True(app.Cache.GetActiveDataService().GetDBVersion() > 0);

            // a new run of the app starts into the account picked last
            UnityEngine.Object.DestroyImmediate(first.gameObject);
            // Simulates a restart. The screen is destroyed and the connection closed, so the next
            // App opens its database anew; only the persisted active-account marker can make the
            // second start pick the second account.
            app.Db.Close();
            switched.Clear();
            var second = Start(new App());
            Frames(200);
            Assert.Equal(bobby.Username, switched.Last().NewProfileModel.Username);
            UnityEngine.Object.DestroyImmediate(second.gameObject);
        }

        // dives in an account's logbook as the app stores them (raw log data; here the cloud's own form)
        private static string[] AddDives(string accountName, params int[] numbers)
        {
            // The account's folder is created if it doesn't exist, and UpdateDbToMinVersion brings
            // a new database's schema up before the dives are written.
            var dataService = new DataService(ProfileDirectory.GetDataServicePathAndCreatePath(accountName));
            dataService.UpdateDbToMinVersion();
            // ToArray at the end forces this lazy Select, so every upsert runs before
            // CloseConnection below.
            var ids = numbers.Select(number =>
            {
                var diveLog = new Assets.Scripts.DiveLog.DataModel.DiveLog();
                diveLog.DiveLogHeader.ComputerSerialNumber = 0x1234;
                // Dives start 7200 s apart by number and last 3600 s, so no two overlap. For
                // example, number 1 starts at 1704067200 + 7200 = 1704074400, and its footer time
                // is 1704078000.
                diveLog.DiveLogHeader.Timestamp = 1704067200u + (uint)number * 7200u;
                diveLog.DiveLogHeader.DiveNumber = number;
                diveLog.DiveLogHeader.SampleRateMs = 10000;
                diveLog.DiveLogFooter.Timestamp = diveLog.DiveLogHeader.Timestamp + 3600;
                diveLog.DiveLogFooter.DiveTimeInSeconds = 3600;
                diveLog.FinalLog.Product = 3;
                // Three samples at depths 4, 8 and 12 (i * 4), all at water temperature 20.
                diveLog.DiveLogSamples = Enumerable.Range(1, 3).Select(i => new Assets.Scripts.DiveLog.DataModel.DiveLogSample { Depth = i * 4, WaterTemperature = 20 }).ToList();
                // The log is stored as its JSON text in UTF-8 bytes. Each upsert answers the
                // dive's id, which tests use to click its row (Row followed by the id).
                return dataService.UpsertLogData("sw-clouddb", System.Text.Encoding.UTF8.GetBytes(Newtonsoft.Json.JsonConvert.SerializeObject(diveLog)), "dive.json");
            }).ToArray();
            dataService.CloseConnection();
            return ids;
        }

        [Fact]
        public void QuittingTheAppWithAnUnsyncedChangeAsksFirst()
        {
            // a cloud account made on the landing screen (its e-mail, typed with capitals, names it in small letters), holding a
            // dive whose buddy is typed in: a change not yet synced
            const string landing = "FAB_Frame_Desktop_OverlayPanel_Right(Clone)/FrameDisplay/_gameObject/";
            // The register panel's path opens with a quote because its object names hold spaces.
            // Type lines close the quote after the field's name, while click lines strip the quote
            // with Trim, leaving the path unquoted.
            const string register = "\"" + landing + "FAB_Frame_Desktop_RegisterUserPanel (Instantiated)/";
            // The app's run reads the cloud's address from this variable; finally clears it even
            // if a run throws.
            Environment.SetEnvironmentVariable(CloudEndpoints.SETTING_NAME, _cloud.BaseUrl);
            try
            {
                AppTests.RunApp("--desktop", _root, "frames 200", "click " + landing + "FAB_Desktop_NoUser (Instantiated)/_createCloudAccountButton",
                    "type " + register + "_usernameInputField\" cloud diver", "type " + register + "_emailInputField\" Quit@Example.com",
                    "type " + register + "_passwordInputField\" Abcdef1!", "type " + register + "_passwordConfirmInputField\" Abcdef1!",
                    "click " + register.Trim('"') + "_agreeToPolicyToggle", "click " + register.Trim('"') + "_createAccountButton", "frames 200");
                Assert.Equal("quit@example.com", File.ReadAllText(Path.Combine(_root, "persistent", "users", "active_account")));
                // The dive is written straight into the account's database between the two runs,
                // so the second run starts with it in the list.
                var dive = AddDives("quit@example.com", 1)[0];

                var output = AppTests.RunApp("--desktop", _root, "frames 300", "click Main/_desktopDiveList/Table/Rows/Row" + dive,
                    "type Main/_diveDisplayPanelController/DiveSummaryPanel/_buddyInputField Jane", "quit", "frames 20", "tree");
                // the app went on after the refused quit: its tree shows the question
                Assert.Contains("Body: " + I2.Loc.ScriptLocalization.sync.prompt_quit_body, output);
            }
            finally
            {
                Environment.SetEnvironmentVariable(CloudEndpoints.SETTING_NAME, null);
            }
        }

        [Fact]
        public void NeptuneTableQueryGivesRowsChangedOnlineButNotDeletedOrChangedHere()
        {
            var session = SignedIn("tables@example.com", "Abcdef1!");
            var resolved = Pump(() => CloudServiceTable.SendToResolveTable<object>(session.identityId, session.credentials, "dive_site", "user_id", "guid",
                new List<DeltaDTO> { Row("a", 100, -1), Row("b", 100, 150), Row("c", 100, -1) }));
            Assert.True(resolved.Success);
            Assert.Equal(new[] { "a", "b", "c" }, resolved.ProcessedIds);

            var syncOp = new SyncOpData { IdentityId = session.identityId, AWSCredentials = session.credentials, TableName = "dive_site",
                TablePrimeKeyName = "user_id", TableSortKeyName = "guid", LocalChangedIds = new List<string> { "c" } };
            // c was sent up live but is listed in LocalChangedIds, so the changes query leaves it
            // out and only a comes back. b, deleted at 150, comes back only from the deleted
            // query.
            var changed = Pump(() => UserTableQueries.QueryRemoteTableChangesSince<DeltaDTO>(syncOp));
            Assert.Equal(new[] { "a" }, changed.Items.Select(x => x.NId).ToArray());
            var deleted = Pump(() => UserTableQueries.QueryRemoteTableDeletedSince<DeltaDTO>(syncOp));
            Assert.Equal(new[] { "b" }, deleted.Items.Select(x => x.NId).ToArray());
        }

        [Fact]
        public void ResolverRefusingADeltaMarksTheSendAsAnError()
        {
            var session = SignedIn("refused@example.com", "Abcdef1!");
            var syncOp = new SyncOpData { IdentityId = session.identityId, AWSCredentials = session.credentials, TableName = "dive_site",
                TablePrimeKeyName = "user_id", TableSortKeyName = "guid", SendToServerDeltas = new List<StoreDelta> { new StoreDelta { Id = "1" } } };
            var context = new BehaviourContext<object> { PropData = new PropData(syncOp), CurrentBehaviourType = typeof(SendToServerBehaviour) };
            // The only delta carries an id and no updates. DoAsync has to record the refusal as an
            // error message on the context rather than throw, since a thrown exception would end
            // Pump with "no answer".
            Pump(async () => { await new SendToServerBehaviour().DoAsync(context); return true; });
            Assert.Contains(context.Messages, message => message.Error);
        }

        [Fact]
        public void ADeletedItemKeepsItsDeletionDeltaToSendInAStoreKeyedByTheItemsId()
        {
            var store = new quaritor.Neptune.Stores.Memory.NeptuneCache<quaritor.Neptune.INeptuneId>();
            // An in-memory store needs no frames, so DeleteAsync is waited on directly. The delta
            // is then read back under the item's own id.
            new SyncDeltaCommitBehaviour(store).DeleteAsync(new BehaviourContext<dive_site>(), new List<string> { "site-1" }).Wait();
            Assert.NotNull(store.GetAsync<StoreDelta>(new List<string> { "site-1" }).Result.Items.Single().Updates["deleted_at"]);
        }

        [Fact]
        public void ASiteSavedOnOneDeviceArrivesOnAnotherWhereMoreSitesThanAGetBatchWaitToBeSent()
        {
            var session = SignedIn("batches@example.com", "Abcdef1!");
            // each device's sites as its store saves them, synced as the app syncs them
            List<string> SaveAndSync(string device, params string[] names)
            {
                // Each device has its own database file under the test folder. UniqueId is the
                // device name joined to the site name, so no two sites share an id across devices.
                var db = Path.Combine(_root, device + ".db");
                var sites = Assets.QuabeRix.Modules.Location.LocationCore.Geolocations.DiveSites.Persistence.NeptuneDiveSiteStoreInterface.CreateDiveSiteStore(db);
                foreach (var name in names) sites.SaveDiveSite(new Assets.QuabeRix.Modules.Location.LocationCore.Models.GeolocationSite { Name = name, UniqueId = device + name });
                var neptune = new SWCNeptuneSync(new quaritor.Neptune.Stores.Database.SQLLite.NeptuneSQL(new QuabeRix.Neptune.NSQLLite.SQLiteConnectionReference(db)));
                // The sync runs on the same file the site store wrote, and the names are then read
                // back from that file, so the result includes whatever the sync brought down.
                Pump(() => neptune.Sync(new ServiceCredentials { IdentityId = session.identityId, TemporaryCredentials = session.credentials }));
                return new Assets.QuabeRix.Modules.Location.LocationCore.Geolocations.DiveSites.Persistence.DiveSiteDB(db).GetAllDiveSites().Result.Select(s => s.Name).ToList();
            }

            // The phone syncs first, so its one site is online before the desktop's sync runs.
            SaveAndSync("phone", "Canyon");
            // the desktop has 51 sites not sent yet, more than the get's batch of 50: its sync still brings the phone's site
            Assert.Contains("Canyon", SaveAndSync("desktop", Enumerable.Range(0, 51).Select(i => "Reef " + i).ToArray()));
        }

        [Fact]
        public void ASiteWhoseRegionIsClearedOnOneDeviceIsUpdatedOnTheOther()
        {
            var session = SignedIn("sites@example.com", "Abcdef1!");
            var credentials = new ServiceCredentials { IdentityId = session.identityId, TemporaryCredentials = session.credentials };
            // two devices of the account, each syncing the sites database beside its user database, as the app opens it
            var devices = new[] { "one", "two" }.Select(name =>
            {
                // Each device syncs its own user.db. The sites live in a separate file beside it,
                // named DiveSiteDatabaseName, and the site store is opened only on device one's
                // file.
                Directory.CreateDirectory(Path.Combine(_root, name));
                var sync = new SWCNeptuneSync(new QuabeRix.Neptune.NSQLLite.SWCNSQL(new QuabeRix.Neptune.NSQLLite.SQLiteConnectionReference(Path.Combine(_root, name, "user.db"))).NSQL);
                return (sync, db: Path.Combine(_root, name, DiveSiteDBFactory.DiveSiteDatabaseName));
            }).ToArray();
            var store = NeptuneDiveSiteStoreInterface.CreateDiveSiteStore(devices[0].db);
            var site = new GeolocationSite { UniqueId = "site-1", Name = "Reef", Region = "Red Sea", Latitude = 27.9, Longitude = 34.3 };
            store.SaveDiveSite(site);
            // Device one syncs before device two in each round. The first round gives device two
            // the site; the second round gives it the edit.
            foreach (var device in devices) Pump(() => device.sync.Sync(credentials));

            site.Name = "Lighthouse Reef";
            site.Region = null;
            // Region is cleared to null. The assertion needs null on device two, not the old
            // region, so a cleared value has to travel as a change.
            store.SaveDiveSite(site);
            foreach (var device in devices) Pump(() => device.sync.Sync(credentials));
            var kept = new DiveSiteDB(devices[1].db).GetAllDiveSites().Result.Single();
            Assert.Equal(("Lighthouse Reef", (string)null), (kept.Name, kept.Region));
        }

        [Fact]
        public void ConsentSwitchRecordsTheAnalyticsAgreementOnTheAccount()
        {
            // The account is created through one UserAccounts and read back at the end through a
            // new one, so the granted agreement must have been saved, not only set in memory.
            var account = new UserAccounts().CreateAccount("cloud@example.com", "Cloud", "cloud@example.com");
            var root = new GameObject("Permissions");
            try
            {
                var panel = root.AddComponent<UserProfilePermissionsPanel>();
                // the scene's wiring of the panel: a switch and its container for each consent
                GameObject Child(string name) { var child = new GameObject(name); child.transform.SetParent(root.transform, false); return child; }
                var analyticsSwitch = Child("Analytics").AddComponent<MaterialSwitch>();
                foreach (var (field, value) in new (string, object)[] { ("_analyticsToggle", analyticsSwitch), ("_analyticsToggleContainer", analyticsSwitch.gameObject),
                    ("_albeviaPermissionsToggle", Child("Albevia").AddComponent<MaterialSwitch>()), ("_albeviaToggleContainer", Child("AlbeviaContainer")) })
                {
                    // The panel's private fields are set by reflection, as its scene would wire
                    // them, before Init runs.
                    typeof(UserProfilePermissionsPanel).GetField(field, System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).SetValue(panel, value);
                }

                panel.Init(account);
                // A null agreement counts as not granted.
                Assert.False(account.Config.AnalyticsAgreement?.IsGranted() ?? false);
                analyticsSwitch.toggle.isOn = true;
            }
            finally
            {
                // The root is destroyed in finally, so a failed step leaves no panel alive for
                // later tests.
                UnityEngine.Object.DestroyImmediate(root);
            }
            Assert.True(new UserAccounts().GetLocalAccount("cloud@example.com").Config.AnalyticsAgreement.IsGranted());
        }

        [Fact]
        public void PasswordTypedTwiceWithATrailingSpaceIsOnePassword()
        {
            // An empty message means the password passes. The same trailing space typed in both
            // boxes is accepted, while two different passwords give a non-empty message.
            Assert.Equal(string.Empty, CloudValidation.ValidatePasswordMessage("Abcdef1! ", "Abcdef1! "));
            Assert.NotEqual(string.Empty, CloudValidation.ValidatePasswordMessage("Abcdef1!", "Abcdef2!"));
        }

        // The account jobs from AppHost's typed lines: the app on a data folder of this test, its cloud this test's server.
        private string RunApp(string folder, params string[] lines)
        {
            // Runs of the app read the cloud's address from the environment, and finally clears it
            // so a failed run doesn't leave it set. The data folder is named under this test's
            // root, so runs given the same folder share their saved files.
            Environment.SetEnvironmentVariable(CloudEndpoints.SETTING_NAME, _cloud.BaseUrl);
            try { return AppTests.RunApp("--desktop", Path.Combine(_root, folder), lines); }
            finally { Environment.SetEnvironmentVariable(CloudEndpoints.SETTING_NAME, null); }
        }

        private const string Landing = "FAB_Frame_Desktop_OverlayPanel_Right(Clone)/FrameDisplay/_gameObject/";
        private const string LoginPanel = Landing + "FAB_Frame_Desktop_ProfileUserLogin (Instantiated)/";
        private const string Overlay = "FAB_Frame_Desktop_OverlayPanel_ProfileStatus (Instantiated)/FrameDisplay/_gameObject/";
        /// <summary>
        /// Ok is a whole command line that presses the open dialog's affirmative button. Notes ends
        /// with a space, so the typed note follows it directly.
        /// </summary>
        private const string Ok = "click DialogManager/DialogAlert/Buttons/AffirmativeButton";
        private const string Notes = "type Main/_diveDisplayPanelController/DiveSummaryPanel/_notesInputField ";

        // a device without accounts: the landing's sign-in panel for another account, its e-mail typed; then signed in with the password
        private static string[] SignInPanel(string email, params string[] then) => new[] { "frames 200",
            $"click \"{Landing}FAB_Desktop_NoUser (Instantiated)/_signInButton\"",
            $"click \"{Landing}FAB_Frame_Desktop_SignInChoice (Instantiated)/_loginAddAccountButton\"",
            $"type \"{LoginPanel}EmailInputField\" {email}" }.Concat(then).ToArray();

        /// <summary>
        /// The paths are quoted because their object names contain spaces. SignIn adds the
        /// password, the press of LogInButton and 100 frames after SignInPanel's lines, which begin
        /// with 200 frames for the app to start.
        /// </summary>
        private static string[] SignIn(string email, string password, params string[] then) =>
            SignInPanel(email, new[] { $"type \"{LoginPanel}PasswordInputField\" {password}", $"click \"{LoginPanel}LogInButton\"", "frames 100" }.Concat(then).ToArray());

        /// <summary>
        /// An overload of Row for dive-list clicks: the row's object name is Row followed by the
        /// dive's id.
        /// </summary>
        private static string Row(string diveId) => "click Main/_desktopDiveList/Table/Rows/Row" + diveId;

        [Fact]
        public void SignInWithAPasswordAfterItsRefusalsThenWithTheKeptTokenAfterARestart()
        {
            // The account is only registered here, not sent a verification, so the right password
            // leads to the not-yet-verified question that the assertions expect.
            Wait<string>(done => LambdAuthLogin.InvokeRegister("signin@example.com", "Abcdef1!", done, done));
            // the e-mail typed with capitals signs in the account of the small letters
            var first = RunApp("device", SignIn("SignIn@Example.com", "Wrong111!", "tree",
                $"type \"{LoginPanel}PasswordInputField\" Abcdef1!", $"click \"{LoginPanel}LogInButton\"", "frames 100", "tree",
                Ok, "frames 100", "tree", Ok, $"click \"{LoginPanel}LogInButton\"", "frames 200", "tree"));
            // The wrong password's error is shown with its error code appended.
            Assert.Contains(I2.Loc.ScriptLocalization.profile.incorrect_password_error + "[Error Code: 2]", first);
            // not verified yet: the panel offers to send the verification again
            Assert.Contains("Title: " + I2.Loc.ScriptLocalization.profile.not_yet_verified, first);
            Assert.Contains("Body: " + I2.Loc.ScriptLocalization.profile.resend_verification_response_body, first);
            // signed in: the sign-in panel has closed
            Assert.DoesNotContain("FAB_Frame_Desktop_ProfileUserLogin", first.Substring(first.LastIndexOf("\nInternetVerifier\n")));
            Assert.Equal("signin@example.com", File.ReadAllText(Path.Combine(_root, "device", "persistent", "users", "active_account")));

            // the next start signs in with the kept token: the account panel is online and offers no sign-in
            var again = RunApp("device", "frames 300", "click Main/HeaderMenu/ProfileButton/Button", "frames 20", "tree");
            Assert.Contains("Label: " + I2.Loc.ScriptLocalization.profile.online, again);
            Assert.DoesNotContain("_signInButton", again);
        }

        [Fact]
        public void AForgottenPasswordIsRecoveredFromTheSignInPanel()
        {
            Wait<string>(done => LambdAuthLogin.InvokeRegister("forgot@example.com", "Abcdef1!", done, done));
            var output = RunApp("device", SignInPanel("forgot@example.com", $"click \"{LoginPanel}ForgotPasswordButton\"",
                $"click \"{Landing}FAB_Frame_Desktop_UserPasswordRecover (Instantiated)/_recoverButton\"", "frames 100", "tree"));
            Assert.Contains("TextLine: " + string.Format(I2.Loc.ScriptLocalization.profile.f_forgot_password_success_0, "forgot@example.com"), output);
            // The local cloud counts the recovery in its state file, and it must be exactly 1.
            Assert.Contains("\"RecoveriesSent\": 1", File.ReadAllText(Path.Combine(_root, "cloud", "cloud_state.json")));
        }

        [Fact]
        public void ManageAccountRenamesBacksUpAndRepairsTheAccount_BacksUpEmptiesAndRestoresTheAccountsFolder_DeletesIt_SwitchesAndCleansAnother()
        {
            var manage = Overlay + "FAB_Frame_Desktop_ManageUserAccount (Instantiated)/";
            var options = Overlay + "FAB_Frame_Desktop_AdvancedOptions (Instantiated)/";
            var zip = Path.Combine(_root, "diver-one.zip");
            // two more local accounts, their logbooks holding 2 dives and 1; once the first is deleted, the header's accounts menu switches to each
            Application.DataRoot = Path.Combine(_root, "device");
            Directory.CreateDirectory(UserAccountsPersistence.DefaultUsersPath);
            foreach (var (name, dives) in new[] { ("alpha", new[] { 1, 2 }), ("bravo", new[] { 3 }) })
            {
                UserAccountFunctions.ConfirmCreateAccount(new UserAccounts(), name, string.Empty, false);
                // alpha gets dives 1 and 2, and bravo gets dive 3, giving the counts 2 and 1
                // expected below.
                AddDives(name, dives);
            }
            // Opens the accounts menu and selects the named account's row, then waits 400 frames
            // for the switch. It then opens the profile panel and dumps the tree that the panel
            // regex reads.
            string[] SwitchTo(string name) => new[] { "click Main/HeaderMenu/AccountManager/Button", "frames 20",
                $"click \"FAB_Frame_Desktop_AccountManagerFleet (Instantiated)/_userList/_content/{name}/_selectButton\"", "frames 400", "click Main/HeaderMenu/ProfileButton/Button", "frames 20", "tree" };
            // The bare zip path line is typed as the answer to the backup, and each Ok confirms
            // the dialog before it. Tree dumps come after the repair, after the wipe and after the
            // restore of the users folder, and before the delete is confirmed.
            var output = RunApp("device", AppTests.NewLocalAccount.Concat(new[] { Ok,
                "click Main/HeaderMenu/ProfileButton/Button", "frames 20", $"click \"{Overlay}FAB_Frame_Desktop_ProfileStatusHome (Instantiated)/_manageAccountButton\"",
                $"type \"{manage}_displayNameInput\" Diver Uno", $"click \"{manage}_backupButton\"", zip, "frames 20", Ok,
                $"click \"{manage}_repairDatabaseButton\"", "frames 300", "tree", Ok,
                $"click \"{manage}_advancedOptionsButton\"", $"click \"{options}_backupUsers\"", Ok, $"click \"{options}_wipeUsers\"", Ok,
                $"click \"{options}_manageAccountsButton\"", "tree", $"click \"{options}_restoreUsers\"", Ok, $"click \"{options}_manageAccountsButton\"", "tree",
                $"click \"{manage}_deleteButton\"", "tree", Ok, "frames 50" })
                .Concat(SwitchTo("alpha")).Concat(SwitchTo("bravo")).Concat(new[] { $"click \"{Overlay}FAB_Frame_Desktop_ProfileStatusHome (Instantiated)/_manageAccountButton\"",
                    "frames 20", $"click \"{manage}_cleanDatabaseButton\"", "frames 100", "tree" }).ToArray());
            // the account panel shows the account switched to: its name and its dives; then none, once its database is cleaned
            var panels = output.Split("FAB_Frame_Desktop_ProfileStatusHome (Instantiated)").TakeLast(3)
                .Select(panel => System.Text.RegularExpressions.Regex.Match(panel, @"_name: (.*)\n(?:.*\n)*?\s*TotalLocalDiveLogs\n.*\n\s*Value: (\d+)"))
                .Select(m => m.Groups[1].Value + " " + m.Groups[2].Value);
            // The last three profile panels in the output come from the switch to alpha, the
            // switch to bravo, and bravo after the clean. The regex takes each panel's _name and
            // the first Value after TotalLocalDiveLogs, so alpha with two dives gives "alpha 2".
            Assert.Equal(new[] { "alpha 2", "bravo 1", "bravo 0" }, panels);
            Assert.DoesNotContain("no such table", output);
            // the account's own backup holds its logbook; the repair rebuilds it
            Assert.Contains(new ICSharpCode.SharpZipLib.Zip.ZipFile(zip).Cast<ICSharpCode.SharpZipLib.Zip.ZipEntry>(), entry => entry.Name.EndsWith(ProfileDirectory.DATABASE_FILE_NAME));
            Assert.Contains("Body: " + I2.Loc.ScriptLocalization.profile.account_recovery_complete, output);
            // the account manager's list: empty once the folder is emptied, the account (under its new name) again once it is restored
            var lists = output.Split("FAB_Frame_Desktop_ManageAccounts (Instantiated)").Skip(1).Select(list => list.Substring(0, list.IndexOf("_createAccountButton"))).ToList();
            // Each list is the text after that panel's name, up to its _createAccountButton. The
            // first was dumped after the wipe; the second was dumped after the restore, where the
            // account shows its new display name.
            Assert.DoesNotContain("diver one", lists[0]);
            Assert.Contains("_name: Diver Uno", lists[1]);
            // the delete asks first; then the accounts switched to: the last one is active
            Assert.Contains("Title: " + I2.Loc.ScriptLocalization.profile.delete_known_account, output);
            Assert.False(File.Exists(Path.Combine(_root, "device", "persistent", "users", "user_diver one.json")));
            // bravo, switched to last, must be the active account.
            Assert.Equal("bravo", File.ReadAllText(Path.Combine(_root, "device", "persistent", "users", "active_account")));
        }

        // two dives at saved sites (coordinates), as a UDDF file holds them
        private const string SitedDives = "<?xml version=\"1.0\" encoding=\"utf-8\"?><uddf xmlns=\"http://www.streit.cc/uddf/3.2/\" version=\"3.2.3\"><divesite>" +
            "<site id=\"s1\"><name>Canyon</name><geography><location>Dahab</location><address><country>Egypt</country></address><latitude>28.5745</latitude><longitude>34.5392</longitude></geography></site>" +
            "<site id=\"s2\"><name>Shark Reef</name><geography><location>Ras Mohammed</location><address><country>Egypt</country></address><latitude>27.7325</latitude><longitude>34.2551</longitude></geography></site>" +
            "</divesite><profiledata><repetitiongroup id=\"r1\">" +
            "<dive id=\"d1\"><informationbeforedive><link ref=\"s1\"/><divenumber>21</divenumber><datetime>2024-04-01T09:00:00</datetime></informationbeforedive><samples>" +
            "<waypoint><depth>3</depth><divetime>10</divetime></waypoint><waypoint><depth>25</depth><divetime>600</divetime></waypoint></samples>" +
            "<informationafterdive><greatestdepth>25</greatestdepth><diveduration>1800</diveduration></informationafterdive></dive>" +
            "<dive id=\"d2\"><informationbeforedive><link ref=\"s2\"/><divenumber>22</divenumber><datetime>2024-04-02T09:00:00</datetime></informationbeforedive><samples>" +
            "<waypoint><depth>3</depth><divetime>10</divetime></waypoint><waypoint><depth>18</depth><divetime>600</divetime></waypoint></samples>" +
            "<informationafterdive><greatestdepth>18</greatestdepth><diveduration>2400</diveduration></informationafterdive></dive></repetitiongroup></profiledata></uddf>";

        [Fact]
        public void TwoDevicesOfOneAccountSyncTheirDivesEditsDeletesAndSitesAndTheHeaderShowsTheLastSync()
        {
            // The account is registered and signed in on the cloud first, so both devices can sign
            // in with the password.
            SignedIn("devices@example.com", "Abcdef1!");
            RunApp("phone", SignIn("devices@example.com", "Abcdef1!"));
            Application.DataRoot = Path.Combine(_root, "phone");
            // The dives are written into the phone's database after its first run has signed in,
            // since the data root now points at the phone's folder.
            var dives = AddDives("devices@example.com", 1, 2);
            var uddf = Path.Combine(_root, "sites.uddf");
            File.WriteAllText(uddf, SitedDives);
            // a note typed on the phone is a change: quitting asks first, and its sync sends the dives up before the app ends;
            // the phone also imports dives at saved sites, and the sync sends the sites up
            RunApp("phone", "frames 300", Row(dives[0]), Notes + "wreck", "click Main/HeaderMenu/FileButton/Button",
                "click FAB_Frame_Desktop_Overlay_FileMenu (Instantiated)/ImportUDDF", uddf, "frames 5", Ok, "frames 200", Ok, "quit", Ok, "frames 400");

            // the desktop's sign-in (its first start shows what's new) finds the account changed online: its sync brings the
            // dives, the note and the sites down; its location panel shows the first dive's site at its coordinates, and a site
            // made there from a map click (named after the nearest place) is renamed, moved and given to that dive; there the
            // other dive gets a note and the first is deleted from the File menu
            const string location = "Main/_diveDisplayPanelController/DiveSummaryPanel/_summaryPanelLocation";
            const string map = location + "/_desktopPanelLocationSwapper", site = map + "/_diveSiteEditMenu", waypoint = map + "/_waypointEditMenu";
            // A local map server answers the geocoding and tile requests. The using declaration
            // disposes it when the method ends, and finally clears the two variables pointing at
            // it.
            using var places = new MapServer.LocalMapServer().Start();
            Environment.SetEnvironmentVariable("SWC_GEOCODING_URL", places.GeocodingUrl);
            Environment.SetEnvironmentVariable("SWC_MAP_TILE_URL", places.TileUrlTemplate);
            string desktop;
            try
            {
                desktop = RunApp("desktop", SignIn("devices@example.com", "Abcdef1!", "frames 400", Ok, Row(dives[0]), "tree",
                    Row("d1-1711962000"), "frames 100", "click " + location + "/_mapImageButton", "frames 50", "mouse 960 540 0 click", "frames 10", "tree",
                    "mouse 930 570 0 click", "frames 5", "mouse 930 570 0 click", "frames 5",
                    "click " + map + "/_mapClickController/_clickMarkerPlacementMenu/_rightClickmenu/TELBETEC_ColumnTextButton", "frames 150",
                    "type " + site + "/_siteEditField/InputField Lighthouse Reef", "type " + site + "/_latitudeInputField/InputField 28.5748",
                    "type " + site + "/_longitudeInputField/InputField 34.5395", "click " + site + "/_overwriteButton", "frames 150", "click " + site + "/_closeButton",
                    "click " + location + "/_summaryWaypointPool/_waypointInfoPrefab(Clone)/_editButton", "frames 100",
                    "pick " + waypoint + "/_diveSiteContainer/_diveSiteDropdown 1", "click " + waypoint + "/_saveButton", "frames 150",
                    "click " + waypoint + "/_closeButton", "click " + map + "/_backButton",
                    Row(dives[1]), Notes + "cave", Row(dives[0]), "click Main/HeaderMenu/FileButton/Button",
                    "click \"FAB_Frame_Desktop_Overlay_FileMenu (Instantiated)/DeleteDives\"", Ok, "quit", Ok, "frames 400"));
            }
            finally
            {
                Environment.SetEnvironmentVariable("SWC_GEOCODING_URL", null);
                Environment.SetEnvironmentVariable("SWC_MAP_TILE_URL", null);
            }
            Assert.Contains("_notesInputField: wreck", desktop);
            // The header's last-sync text ends with today's date in the current culture's short
            // format ("d").
            Assert.Contains($"_lastTimeText: {I2.Loc.ScriptLocalization.sync.last_time_synced_text} {DateTime.Now:d}", desktop);
            // These checks look only at the last tree dump, taken after the map click: both
            // imported sites in the list, and the first dive's site at the UDDF's coordinates.
            var sited = desktop.Substring(desktop.LastIndexOf("\nInternetVerifier\n"));
            Assert.Contains("Cell4: Canyon\n", sited);
            Assert.Contains("Cell4: Shark Reef\n", sited);
            Assert.Contains("_waypointInfo: Canyon\n", sited);
            Assert.Contains("_infoRowCoordinates: 28.5745 34.5392\n", sited);

            // the phone's next start brings the desktop's edit, delete and site down; a note typed there then syncs (the watchdog)
            var phone = RunApp("phone", "frames 600", Row(dives[1]), "tree", Notes + "kelp", "frames 1300", "tree");
            Assert.Contains("_notesInputField: cave", phone);
            Assert.Contains("Row" + dives[1], phone);
            Assert.DoesNotContain("Row" + dives[0], phone);
            Assert.Contains("Cell4: Lighthouse Reef\n", phone);
            Assert.Contains("Cell4: Shark Reef\n", phone);
            // the phone keeps the site as moved there
            var kept = new Assets.QuabeRix.Modules.Location.LocationCore.Geolocations.DiveSites.Persistence.DiveSiteDB(
                Path.Combine(_root, "phone", "persistent", "users", "devices@example.com", "divesites.db")).GetAllDiveSites().Result.Single(s => s.Name == "Lighthouse Reef");
            // These are the coordinates typed on the desktop, not those of the map click.
            Assert.Equal((28.5748, 34.5395), (kept.Latitude, kept.Longitude));
            // the received delete is no local change, and the next sync finds no sync rows of the deleted dive
            var statuses = System.Text.RegularExpressions.Regex.Matches(phone, "_statusText: (.*)").Select(m => m.Groups[1].Value);
            // Exactly two status texts are expected, one per tree dump, and both must be up to
            // date.
            Assert.Equal(new[] { I2.Loc.ScriptLocalization.sync.status_update_to_date, I2.Loc.ScriptLocalization.sync.status_update_to_date }, statuses);
            Assert.DoesNotContain(I2.Loc.ScriptLocalization.sync.could_not_sync, phone);
            Assert.Contains("kelp", File.ReadAllText(Path.Combine(_root, "cloud", "cloud_state.json")));
        }

        [Fact]
        public void AChangeWhileSignedInIsSyncedByTheWatchdogWithoutAClick()
        {
            SignedIn("watchdog@example.com", "Abcdef1!");
            RunApp("device", SignIn("watchdog@example.com", "Abcdef1!"));
            // The data root points at the device's folder, so AddDives writes into the database
            // that the next run opens.
            Application.DataRoot = Path.Combine(_root, "device");
            var dive = AddDives("watchdog@example.com", 1)[0];

            // the auto-sync delay (15 s, the shortest setting) passes; the quit then has nothing to ask about. An Escape first,
            // with nothing open, leaves the fixed frames (the notifications') in place
            var output = RunApp("device", "frames 300", "key Escape", Row(dive), Notes + "reef", "frames 60", "tree", "frames 1100", "tree", "quit", "frames 20", "tree");
            // the change is told as a notification (the sync status's toast)
            Assert.Contains("Label: " + I2.Loc.ScriptLocalization.sync.status_local_pending, output.Substring(output.IndexOf("FAB_NotificationController_Desktop")));
            Assert.Contains("_statusText: " + I2.Loc.ScriptLocalization.sync.status_update_to_date, output);
            Assert.DoesNotContain(I2.Loc.ScriptLocalization.sync.prompt_quit_body, output);
            // the sync sent the dive and told the status service this device's count of dives
            var cloud = File.ReadAllText(Path.Combine(_root, "cloud", "cloud_state.json"));
            Assert.Contains(dive, cloud);
            // The stored count must be 1, the one dive this account holds.
            Assert.Contains("\"StoredOnlineDiveLogs\": 1", cloud);
        }
    }
}
