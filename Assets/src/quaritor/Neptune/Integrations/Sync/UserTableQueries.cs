/*
 * Runs remote table queries through CloudServiceTable for rows changed or deleted since
 * SyncOpData.SinceTimeStamp. Filters are passed as tuples of an operator name and an argument
 * array. Both methods pass the table names and credentials from SyncOpData, along with the sort
 * key name in a one-element array. Their callbacks log error responses and forward the response,
 * index and total to the caller's optional callback.
 */
using System;

namespace quaritor.Neptune.Integrations.Sync
{
    public static class UserTableQueries
    {
        public static async System.Threading.Tasks.Task<QueryResponse<T>> QueryRemoteTableChangesSince<T>(
            SyncOpData syncOpData,
            Action<QueryResponse<T>, int, int> onQueryResponse = null)
        {
           // A changed row needs modified_at at or after the since timestamp and passes a
           // comparison of deleted_at against modified_at. The second tuple compares two column
           // names rather than a column and a value.
           object[] queryItems = new object[]{
                new Tuple<string, object[]>("GTE", new object[] { "modified_at", syncOpData.SinceTimeStamp}),
                new Tuple<string, object[]>("LT", new object[] { "deleted_at", "modified_at"})
            };

            // A NIN filter on the sort key keeps locally changed ids out of the results. When the
            // local list is null or empty, no such filter is added.
            if(syncOpData.LocalChangedIds != null && syncOpData.LocalChangedIds.Count > 0)
            {
                var itemTUple = new Tuple<string, object[]>("NIN", new object[] { syncOpData.TableSortKeyName, syncOpData.LocalChangedIds});
                // With local changes the exclusion is added after the deletion filter, so rows
                // deleted online stay out of the changes.
                Array.Resize(ref queryItems, queryItems.Length + 1);
                // Array.Resize copied the filters into an array one slot longer, so the exclusion
                // takes the last slot.
                queryItems[queryItems.Length-1] = itemTUple;

            }

            // Error responses are only logged in the callback, and the final response is returned
            // whatever its error code.
            var response = await CloudServiceTable.QueryTableDataAsyncTask<T>(
                syncOpData.IdentityId,
                syncOpData.AWSCredentials,
                syncOpData.TableName,
                syncOpData.TablePrimeKeyName,
                syncOpData.TableSortKeyName,
                null,
                new string[] { syncOpData.TableSortKeyName },
                queryItems,
                (response, index, total, items) =>
                {
                    // Handle query response if needed
                    if (response.ErrorCode != 0)
                    {
                        UnityEngine.Debug.LogError($"QueryRemoteTableChangesSince: Error: {response.ErrorMessage}");
                    }

                    // The caller's callback gets the response, index and total but not the items
                    // argument.
                    onQueryResponse?.Invoke(response, index, total);
                });

            UnityEngine.Debug.Log("QueryRemoteTableChangesSince: Need to do error handling");

            return response;
        }

        /// <summary>
        /// Deleted rows are selected by deleted_at at or after modified_at and modified_at at or
        /// after the since timestamp. Unlike the changes query, locally changed ids are not
        /// excluded.
        /// </summary>
        public static async System.Threading.Tasks.Task<QueryResponse<T>> QueryRemoteTableDeletedSince<T>(
            SyncOpData syncOpData,
            Action<QueryResponse<T>, int, int> onQueryResponse = null)
        {
            var response = await CloudServiceTable.QueryTableDataAsyncTask<T>(
                syncOpData.IdentityId,
                syncOpData.AWSCredentials,
                syncOpData.TableName,
                syncOpData.TablePrimeKeyName,
                syncOpData.TableSortKeyName,
                null,
                new string[] { syncOpData.TableSortKeyName },
                new object[]{
                new Tuple<string, object[]>("GTE", new object[] { "deleted_at", "modified_at"}),
                new Tuple<string, object[]>("GTE", new object[] { "modified_at", syncOpData.SinceTimeStamp})
                },
                (response, index, total, items) =>
                {
                    // Handle query response if needed
                    if (response.ErrorCode != 0)
                    {
                        UnityEngine.Debug.LogError($"QueryRemoteTableChangesSince: Error: {response.ErrorMessage}");
                    }

                    onQueryResponse?.Invoke(response, index, total);
                });

            UnityEngine.Debug.Log("QueryRemoteTableChangesSince: Need to do error handling");

            return response;
        }
    }
}
