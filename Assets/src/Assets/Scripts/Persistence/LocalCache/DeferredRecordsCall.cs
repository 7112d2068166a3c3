/*
 * Wraps a dive ID and an open SQLite connection as a lazily run query for that dive's log samples.
 * Nothing is queried until enumeration starts, and each new enumeration queries again. So the
 * connection must still be usable whenever the sequence is read. Each row is mapped to a
 * DiveLogSample through ToDiveLogRecord.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Persistence.LocalCache.Extensions;
using Assets.Scripts.Persistence.LocalCache.Schema;
using DiveLogModels;

namespace Assets.Scripts.Persistence.LocalCache
{
    internal class DeferredRecordsCall : IEnumerable<DiveLogSample>
    {
        private bool _getRaw;
        private string _diveId;
        private SQLiteConnection _connection;

        public DeferredRecordsCall(string diveId, SQLiteConnection connection, bool getRaw = true)
        {
            _diveId = diveId;
            _getRaw = getRaw;
            _connection = connection;
        }

        public IEnumerator<DiveLogSample> GetEnumerator()
        {
            IEnumerable<dive_log_records?> queryResult;
            // When raw data is not wanted, only rows whose RawBytes column is null are returned.
            // Both queries order by id, so samples come back in row-id order.
            if (_getRaw)
                queryResult = _connection.Query<dive_log_records>($"select * from {nameof(dive_log_records)} where diveLogId=? order by id", _diveId);
            else
                queryResult = _connection.Query<dive_log_records>($"select * from {nameof(dive_log_records)} where diveLogId=? and RawBytes is null order by id", _diveId);

            var samples = queryResult.Select(record => record.ToDiveLogRecord());
            
            // The using disposes the inner enumerator even if the caller stops enumerating early.
            using var iter = samples.GetEnumerator();
            while (iter.MoveNext())
            {
                yield return iter.Current;
            }
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
