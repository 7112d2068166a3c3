/*
 * Implements a SQLite-backed store whose commit, delete and lookup operations run as actions
 * handed to a CommandQueue. Each operation is bridged back to the caller through a
 * TaskCompletionSource, which is completed with the result or faulted with the exception. The
 * connection comes either from a SQLiteConnectionReference or from a directly set connection, and
 * the reference wins whenever it currently holds a connection. Table and key names come from the
 * connection's mapping for T. Id lists are turned into quoted SQL literals, with embedded single
 * quotes doubled. Queue errors are reported through OnError, and successful commits are also
 * announced through OnCommit.
 */
using Assets.Scripts.Persistence;
using CreateFlags = SQLite.CreateFlags;
using QuabeRix.Mediation.CommandPattern;
using CalraTo;
using Assets.Scripts.Communication.DeviceCommunication.Helpers;
using quaritor.Neptune.Integrations;
using quaritor.Neptune.Stores.Database;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using UnityEngine;

namespace quaritor.Neptune.Stores.Database.SQLLite
{
    public class NeptuneSQL : INeptuneStore, ICommit, IGet, IDelete, IGetNIds
    {
        private SQLiteConnectionReference _connectionReference;
        private Assets.Scripts.Persistence.SQLiteConnection _connection;
        /// <summary>
        /// Returns the reference's connection when a reference is set and its connection is
        /// non-null; otherwise it falls back to the directly set connection, including while the
        /// reference is closed.
        /// </summary>
        public Assets.Scripts.Persistence.SQLiteConnection Connection => _connectionReference?.Connection ?? _connection;

        /// <summary>
        /// Invoked with the StoreResult of each successful CommitAsync, after the returned task has
        /// been completed.
        /// </summary>
        public Action<object> OnCommit;

        /// <summary>
        /// Queue error handler that logs the response's error code and message together with the
        /// given text through Unity's error log.
        /// </summary>
        private void OnError(IResponseDTO response, string message)
        {
            Debug.LogError($"SQLLiteConnectionInteface.Error: Code[{response.ErrorCode}] responseMessage[{response.ErrorMessage}] Message[{message}]");
        }
        /// <summary>
        /// Receives every queued database action of this class; both constructors set its
        /// ErrorNotifier to OnError.
        /// </summary>
        public readonly CommandQueue Queue = new CommandQueue();
        private readonly object _queueLock = new object();

        public NeptuneSQL(Assets.Scripts.Persistence.SQLiteConnection connection)
        {
            SetSQLConnection(connection);
            Queue.ErrorNotifier = OnError;
        }

        /// <summary>
        /// Stores the reference without reading its connection, so the reference can be opened or
        /// changed later and is consulted on each Connection access.
        /// </summary>
        public NeptuneSQL(SQLiteConnectionReference connection)
        {
            _connectionReference = connection;
            Queue.ErrorNotifier = OnError;
        }

        public void SetSQLConnection(Assets.Scripts.Persistence.SQLiteConnection connection)
        {
            _connection = connection;
        }

        public void SetSQLConnection(SQLiteConnectionReference connection)
        {
            _connectionReference = connection;
        }

        /// <summary>
        /// Both overloads pass the key and the action straight to the queue; callers build the key
        /// from the table name plus an operation suffix.
        /// </summary>
        public void AddToQueue(string qid, Func<Task> action)
        {
            Queue.AddAsyncAndRun(qid, action);
        }

        public void AddToQueue(string qid, Action action)
        {
            Queue.AddAndRun(qid, action);
        }

        public Task<StoreResult<T>> CommitAsync<T>(List<T> items, params object[] otherData)
        {
            // The result is seeded with the committed items; Added and Updated are filled in once
            // the queued action runs.
            var sResult = StoreResult<T>.Create(ActionType.Commit, items);
            var tcs = new TaskCompletionSource<StoreResult<T>>();
            // Resolved before queuing so its table name can form the queue key; the commit action
            // then reuses this same mapping.
            var map = Connection.GetMapping(typeof(T), CreateFlags.None);
            AddToQueue($"{map.TableName}-commit", () =>
            {
                try
                {
                // Items must implement INeptuneId; otherwise the Cast throws and the returned task
                // is faulted.
                var itemIds = items.Cast<INeptuneId>().Select(item => item.NId).ToList();
                // Ids become SQL literals with single quotes doubled, so the id O'Neil is written
                // as 'O''Neil'.
                string query = $"SELECT * FROM {map.TableName} WHERE {map.PK.Name} IN ({string.Join(",", itemIds.Select(id => $"'{id?.Replace("'", "''")}'"))})";
                // Existing ids must be read before InsertOrReplaceAll, because afterwards every
                // item would exist and all of them would be classed as updated.
                var existingIds = Connection.DeferredQuery(map, query).Cast<INeptuneId>().Select(item => item.NId).ToList();

                Connection.InsertOrReplaceAll(items);

                // Example: with items A and B where only A is already stored, Added is [B] and
                // Updated is [A].
                var added = items.Cast<INeptuneId>().Where(item => !existingIds.Contains(item.NId)).ToList();
                var updated = items.Cast<INeptuneId>().Where(item => existingIds.Contains(item.NId)).ToList();
                sResult.Added = added.Cast<T>().ToList();
                sResult.Updated = updated.Cast<T>().ToList();
                // The task is completed before OnCommit runs, so awaiting callers may resume
                // before or while OnCommit handlers execute.
                tcs.SetResult(sResult);
                OnCommit?.Invoke(sResult);
                }
                catch (Exception e)
                {
                    // Faults the returned task, then rethrows so the exception also leaves the
                    // queued action; the other queued operations follow the same pattern.
                    tcs.TrySetException(e);
                    throw;
                }
            });
            return tcs.Task;
        }

        public Task<StoreResult<T>> DeleteAsync<T>(List<string> ids, params object[] otherData)
        {
            // Deleted is filled with the rows as they were before the DELETE runs.
            var sResult = new StoreResult<T>();
            var tcs = new TaskCompletionSource<StoreResult<T>>();
            var map = Connection.GetMapping(typeof(T), CreateFlags.None);
            AddToQueue($"{map.TableName}-delete", () =>
            {
                try
                {
                // Resolved again inside the action, against whatever connection Connection returns
                // when the action actually runs.
                var map = Connection.GetMapping(typeof(T), CreateFlags.None);
                string idCsv = string.Join(",", ids.Select(id => $"'{id?.Replace("'", "''")}'"));
                string getQuery = $"SELECT * FROM {map.TableName} WHERE {map.PK.Name} IN ({idCsv})";
                // The rows are read with the same IN list first so the result can report what was
                // removed; ids with no matching row contribute nothing.
                var results = Connection.DeferredQuery(map, getQuery);
                sResult.Deleted = results.Cast<T>().ToList();

                string query = $"DELETE FROM {map.TableName} WHERE {map.PK.Name} IN ({idCsv})";
                Connection.Execute(query);
                tcs.SetResult(sResult);
                }
                catch (Exception e)
                {
                    tcs.TrySetException(e);
                    throw;
                }
            });
            return tcs.Task;
        }

        public Task<StoreResult<T>> GetAsync<T>(List<string> ids, params object[] otherData)
        {
            // Pulls an optional FieldQuery out of otherData and delegates to the FieldQuery
            // overload, where a null FieldQuery means all columns.
            var fields = OtherDataUtils.Get<FieldQuery>(otherData);
            return GetAsync<T>(ids, fields);
        }

        public Task<List<string>> GetNIds<T>(params object[] otherData)
        {
            var tcs = new TaskCompletionSource<List<string>>();
            // Queued under the fixed key "get" rather than under a table-specific key.
            AddToQueue("get", () =>
            {
                try
                {
                var map = Connection.GetMapping(typeof(T), CreateFlags.None);
                // Reads only the NId column; each row is then cast to INeptuneId, so T must
                // implement it.
                var query = $"SELECT NId FROM {map.TableName}";


                Debug.Log($"TODO: Use an attributes for what identifies a NeptuneId");
                var results = Connection.DeferredQuery(map, query);

                // Logs the row count and the rows serialised by ToJson before the ids are
                // extracted.
                Debug.Log($"{map.TableName}: {results.Count()} records\n{results.ToJson(true)}");
                var nids = results.Select(r => (r as INeptuneId).NId).ToList();
                tcs.SetResult(nids);
                }
                catch (Exception e)
                {
                    tcs.TrySetException(e);
                    throw;
                }
            });
            return tcs.Task;
        }

        public Task<StoreResult<T>> GetAsync<T>(List<string> ids, FieldQuery fields)
        {
            var sResult = new StoreResult<T>() { Items = new List<T>() };
            // Null or empty ids return an empty result at once, without touching the connection or
            // the queue.
            if (ids == null || ids.Count == 0)
            {
                return Task.FromResult(sResult);
            }
            var tcs = new TaskCompletionSource<StoreResult<T>>();
            var map = Connection.GetMapping(typeof(T), CreateFlags.None);
            AddToQueue($"{map.TableName}-get", () =>
            {
                try
                {
                var map = Connection.GetMapping(typeof(T), CreateFlags.None);
                // Falls back to the type name when the mapping reports no table name.
                string tableName = map.TableName ?? typeof(T).Name;
                // The key column is fixed as nid here, whereas the other queries use the mapping's
                // primary key.
                string primaryKey = "nid";

                Debug.Log($"SQLLite.TODO: Correct the Primary Key and INeptuneId to use. Probably an attribute");

                if (string.IsNullOrEmpty(primaryKey))
                {
                    throw new Exception("No Primary Key found for " + typeof(T).Name);
                }

                // The FieldQuery supplies the column list when one is given; otherwise every
                // column is selected.
                string select = fields?.GetSelect() ?? "*";
                string idCsv = string.Join(",", ids.Select(id => $"'{id?.Replace("'", "''")}'"));
                string query = $"SELECT {select} FROM {tableName} WHERE {primaryKey} IN ({idCsv})";
                // Each row is cast to T, and the results are appended to the Items list created at
                // the start.
                var results = Connection.DeferredQuery(map, query).Select(r => (T)r).ToList();
                sResult.Items.AddRange(results);

                tcs.SetResult(sResult);
                }
                catch (Exception e)
                {
                    tcs.TrySetException(e);
                    throw;
                }
            });
            return tcs.Task;
        }
    }
}
