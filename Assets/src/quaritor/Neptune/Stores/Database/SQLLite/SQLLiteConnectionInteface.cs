/*
 * Adapts a SQLConnectionProxy to the store interfaces, serving both behaviour-context operations
 * used by the pipeline and list-based store operations. Some operations run on the connection at
 * once. Others go through an internal NeptuneSQL, which queues them and completes a task when the
 * queued action finishes. NeptuneSQL is built on the proxy's current connection and kept in step
 * by subscribing its SetSQLConnection to the proxy's change event. This class itself always reads
 * the connection through the proxy. A small WhereClauses helper joins condition strings with AND.
 */
using Assets.Scripts.Persistence;
using CreateFlags = SQLite.CreateFlags;
using CalraTo;
using Assets.Scripts.Communication.DeviceCommunication.Helpers;
using quaritor.Neptune.Integrations;
using quaritor.Neptune.Pipeline;
using quaritor.Neptune.Stores.Database;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using UnityEngine;

namespace quaritor.Neptune.Stores.Database.SQLLite
{
    public class SQLLiteConnectionInteface : INeptuneStore, ICommit, IGet, IDelete, IGetNIds
    {
        private SQLConnectionProxy _connection;
        public Assets.Scripts.Persistence.SQLiteConnection Connection => _connection.Connection;
        NeptuneSQL _sql;

        public SQLLiteConnectionInteface(SQLConnectionProxy connection)
        {
            SetSQLConnection(connection);
            _sql = new NeptuneSQL(Connection);
            // Adds this class's logger alongside the handler that NeptuneSQL's own constructor
            // assigned to the queue.
            _sql.Queue.ErrorNotifier += OnError;

            // Keeps _sql on the same connection when the proxy's connection is replaced; this
            // class needs no such update because its Connection reads through the proxy.
            connection.OnConnectionChanged += _sql.SetSQLConnection;
        }

        private void OnError(IResponseDTO response, string message)
        {
            Debug.LogError($"SQLLiteConnectionInteface.Error: Code[{response.ErrorCode}] responseMessage[{response.ErrorMessage}] Message[{message}]");
        }


        public void SetSQLConnection(SQLConnectionProxy connection)
        {
            _connection = connection;
        }


        public async Task GetAsync<T>(BehaviourContext<T> context, List<string> ids)
        {
            // Skips ids already present in context.Items, matched by NId after casting each item
            // to NeptuneObject. Example: if the items hold a and ids are [a, b], only b is queried
            // and the message reads 1/2.
            var currentIds = ids.Where(id => !context.Items.Select(x => x as NeptuneObject).Any(x => x.NId == id)).ToList();
            context.AddMessage($"SQLLiteSyncProvider: Getting items {currentIds.Count}/{ids.Count} from the database");

            var map = Connection.GetMapping(typeof(T), CreateFlags.None);

            // With a FieldQuery in PropData, the column list is NId plus the requested fields, so
            // each row keeps its id; otherwise all columns are selected.
            var fields = GetFieldQuery(context.PropData);


            // Joins with ',' inside outer quotes, so [a, b] becomes 'a','b', with embedded single
            // quotes doubled.
            var idCsv = "'" + string.Join("','", currentIds.Select(id => id?.Replace("'", "''"))) + "'";
            var query = $"SELECT {fields} FROM {map.TableName} WHERE {map.PK.Name} IN ({idCsv})";

            var tcs = new TaskCompletionSource<List<T>>();

            // The query text is built before queuing; only its execution runs inside the queued
            // action.
            _sql.AddToQueue($"{map.TableName}-get", () =>
            {
                try
                {
                    var results = Task.FromResult(Connection.DeferredQuery(map, query).ToArray()).Result.Select(r => (T)r).ToArray();
                    tcs.SetResult(results.ToList());
                }
                catch (Exception e)
                {
                    // A failure faults the task, which the await below rethrows to the caller;
                    // unlike in NeptuneSQL, the exception is not rethrown into the queue.
                    tcs.SetException(e);
                }
            });

            await tcs.Task;
            // Loaded rows are appended to the context only after the queued query has completed.
            context.Items.AddRange(tcs.Task.Result);
        }

        private string GetFieldQuery(PropData data)
        {
            if (data.TryGet<FieldQuery>(out var query))
            {
                return $"NId,{FieldQuery.GetSelectFields(query.Fields)}";
            }
            return "*";
        }

        /// <summary>
        /// Updates one column of one row by primary key, passing value and pid as parameters; it
        /// runs immediately on the connection instead of through the queue.
        /// </summary>
        public Task CommitAsync<T>(string pid, string field, object value, long unixts)
        {
            var map = Connection.GetMapping(typeof(T), CreateFlags.None);
            string updateQuery = $"UPDATE {map.TableName} SET {field} = ? WHERE {map.PK.Name} = ?";
            Connection.Execute(updateQuery, value, pid);

            return Task.CompletedTask;
        }

        public Task CommitAsync<T>(string pid, string[] fields, object[] values, long unixts)
        {
            var map = Connection.GetMapping(typeof(T), CreateFlags.None);

            // Builds one placeholder per field, and values must hold at least as many entries as
            // fields. Example: fields [Name, Age], values [x, 3] and pid p1 give SET Name = ?,Age
            // = ? with arguments x, 3, p1.
            var field = string.Join(",", fields.Select((f, i) => $"{f} = ?"));
            var args = fields.Select((f, i) => values[i]).Append(pid).ToArray();

            string updateQuery = $"UPDATE {map.TableName} SET {field} WHERE {map.PK.Name} = ?";
            Connection.Execute(updateQuery, args);

            return Task.CompletedTask;
        }

        public Task CommitAsync<T>(BehaviourContext<T> context, List<T> items)
        {
            var tcs = new TaskCompletionSource<bool>();

            var map = Connection.GetMapping(typeof(T), CreateFlags.None);
            // Queued on NeptuneSQL's queue under the same table-commit key NeptuneSQL uses; the
            // task completes with true after the write.
            _sql.AddToQueue($"{map.TableName}-commit", () =>
            {
                try
                {
                    // Writes the items argument.
                    Connection.InsertOrReplaceAll(items);
                    tcs.SetResult(true);
                }
                catch (Exception e)
                {
                    tcs.SetException(e);
                }
            });

            return tcs.Task;
        }
        public Task UpdateAsync<T>(BehaviourContext<T> context, List<T> items)
        {
            // Writes immediately on the connection, bypassing the queue.
            Connection.InsertOrReplaceAll(items);
            return Task.CompletedTask;
        }

        public Task DeleteAsync<T>(BehaviourContext<T> context, List<string> ids)
        {
            var map = Connection.GetMapping(typeof(T), CreateFlags.None);
            var idCsv = string.Join(",", ids.Select(id => $"'{id?.Replace("'", "''")}'"));
            // Rows are matched on the mapped primary key.
            string query = $"DELETE FROM {map.TableName} WHERE {map.PK.Name} IN ({idCsv})";
            // Runs at once on the connection, not through the queue.
            Connection.Execute(query);

            return Task.CompletedTask;
        }

        public async Task<StoreResult<T>> CommitAsync<T>(List<T> items, params object[] otherData)
        {
            // Delegates to NeptuneSQL and copies only Items into the new result, so Added and
            // Updated are not passed on.
            var result = await _sql.CommitAsync(items);
            return new StoreResult<T>() { Items = result.Items };
        }

        public async Task<StoreResult<T>> DeleteAsync<T>(List<string> ids, params object[] otherData)
        {
            // Only the Deleted rows are copied from NeptuneSQL's result.
            var result = await _sql.DeleteAsync<T>(ids);
            return new StoreResult<T>() { Deleted = result.Deleted };
        }

        public async Task<StoreResult<T>> GetAsync<T>(List<string> ids, params object[] otherData)
        {
            // Calls the otherData overload of NeptuneSQL.GetAsync with no extra data and copies
            // back only Items.
            var result = await _sql.GetAsync<T>(ids);
            return new StoreResult<T>() { Items = result.Items };
        }

        public Task<List<string>> GetNIds<T>(params object[] otherData)
        {
            // Passes otherData through unchanged.
            return _sql.GetNIds<T>(otherData);
        }
    }

    public class WhereClauses
    {
        public List<string> Clauses { get; set; } = new List<string>();
        public WhereClauses(params string[] clauses)
        {
            Clauses.AddRange(clauses);
        }

        public string GetWhere()
        {
            return GetWhereClauses(Clauses);
        }

        /// <summary>
        /// Joins clauses with AND and adds no WHERE keyword; a null or empty list gives an empty
        /// string. Example: [a = 1, b = 2] gives a = 1 AND b = 2.
        /// </summary>
        public static string GetWhereClauses(List<string> clauses)
        {
            string where = "";
            if (clauses != null && clauses.Count > 0)
            {
                where = string.Join(" AND ", clauses);
            }
            return where;
        }
    }

    public class WhereClause
    {
        private readonly List<Dictionary<string, object>> _clauses = new List<Dictionary<string, object>>();
    }
}
