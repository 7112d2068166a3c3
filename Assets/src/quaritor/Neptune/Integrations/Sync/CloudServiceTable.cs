using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Amazon.SecurityToken.Model;
using Assets.Scripts.Communication.Cloud;
using Assets.Scripts.Communication.Cloud.JSON;
using Assets.Scripts.Sync.SyncV3;
using Newtonsoft.Json;
using CalraTo;
using UnityEngine;

namespace quaritor.Neptune.Integrations.Sync
{
    /// <summary>
    /// Json structure match unity's JSONObject serialization type that was used initially. Why?
    /// Initially CSharp Lambda did not care about serialimzation structure.
    /// But later on we committed to using unity serialization structure in Python Lambda since it was consistent also allowing use of other Unity data structures format.
    /// be consistent with C# Lambda 
    /// 
    /// Keep in mind debugging C# Lambda with Unit tests we must mimic 
    /// the structure of the JSONObject (eg: dive = { writeObject = data, conditions = data }). 
    /// </summary>
    public static class CloudServiceTable
    {
        public class Response
        {
            public object[] Datas { get; set; }
        }

        /// <summary>
        /// READ_LIMIT ids go out per read request; a resolve call over WRITE_CAPACITY deltas throws
        /// before sending.
        /// </summary>
        public const int
            READ_LIMIT = 80, // quering 2mb of data at a time. worst case 80 x 4000 Byte of Json (So for super large dive it still safer around)
            WRITE_CAPACITY = 20, // same as resolver lambda
            CAPACITY_DELAY_MS = 100; // after each write query with 100 ms delay
            
        public const string
            RESOLVE_TABLE_LAMBDA_NAME = "NeptuneTableResolver",
            QUERY_TABLE_LAMBDA_NAME = "user_table_query",
            LAMBDA_TARGET = ":PROD-2-13-0";

        public static string LambdaUserTableResolverAlias => $"{RESOLVE_TABLE_LAMBDA_NAME}{LAMBDA_TARGET}";
        public static string LambdaUserTableQueryAlias => $"{QUERY_TABLE_LAMBDA_NAME}{LAMBDA_TARGET}";
        
        /// <summary>
        /// if false then it uses LambdAuthLogin otherwise it uses NUnit LambdaInvoker
        /// </summary>
        public static bool IsNUnitTest = false;
        
        public static IServerInvoker ServerInvoker { get; set; }

        /// <summary>
        /// Get Response NodeJS
        /// </summary>
        public static async Task<List<T>> GetTableDataAsyncTask<T>(string accountName, Credentials credentials, string credentialToken, List<string> ids,System.Action<Response,int,int, T[]> onProgressCallback = null)
        {
            // Flattens every page; an empty Response from a failed page has null Datas and adds
            // no items.
            return (await GetTableDataAsyncTask<T>(accountName, credentials,credentialToken,ids,new string[0], onProgressCallback)).SelectMany(x => x.Datas ?? new object[0]).Cast<T>().ToList();
        }
        
        public static async Task<QueryResponse<T>> QueryTableDataAsyncTask<T>(string accountName, Credentials credentials, string tableName, string primeKeyName, string sortKeyName, string[] ids = null, string[] selectFields = null, object conditions = null, System.Action<QueryResponse<T>,int,int,T[]> onProgressCallback = null)
        {
            // Pages until the service gives no NextToken or reports an error; an empty token
            // starts from the first page.
            bool queryHasMore = true;
            string nextToken = "";
            List<T> items = new List<T>();
            QueryResponse<T> queryResponse=new QueryResponse<T>();
            while (queryHasMore)
            {
                var query = Newtonsoft.Json.JsonConvert.SerializeObject(new
                {
                    tableName = tableName,
                    userKeyName = primeKeyName,
                    sortKeyName = sortKeyName,
                    ids = ids,
                    returnKeys = selectFields,
                    conditions = conditions,
                    nextToken = nextToken,
                },Formatting.None);
                
                
                
                Debug.Log($"QueryTableDataAsyncTask: " + query);
                var result = IsNUnitTest ? 
                    await LambdaInvoker.InvokeLambdaFunctionAsync(credentials.GetCredentials().AccessKey, credentials.GetCredentials().SecretKey, credentials.SessionToken, "ca-central-1", LambdaUserTableQueryAlias, query) :
                    (await LambdAuthLogin.InvokeLambdaAsync(accountName,LambdaUserTableQueryAlias, query, credentials, credentials.SessionToken)).responseObject;

                var resultData = JsonConvert.DeserializeObject<QueryResponse<T>>(result);
                Debug.Log($"QueryTableDataAsyncTask.Result: {resultData.ToJson(true)}");
                nextToken = resultData.NextToken;
                // Assumes Items is present in every page; a missing array throws here.
                items.AddRange(resultData.Items);
                // The returned counts and error fields come from the last page only, while Items
                // holds all pages.
                queryResponse = resultData;
                // Progress is always reported as 0 of 1, since the total page count is not known.
                onProgressCallback?.Invoke(resultData,0,1,resultData.Items.ToArray());
                queryHasMore = !string.IsNullOrEmpty(nextToken) && resultData.ErrorCode == 0;
            }

            queryResponse.Items = items.ToArray();
            return queryResponse;
        }

        public static async Task<List<Response>> GetTableDataAsyncTask<T>(string accountName, Credentials credentials, string credentialToken, List<string> itemids, string[] selectFields,System.Action<Response,int,int, T[]> onProgressCallback = null)
        {
            var responses = new List<Response>();
            var count = 0;
            // Sends ids in slices of READ_LIMIT; 170 ids make three calls of 80, 80 and 10.
            while(count<itemids.Count)
            {
                var json = Newtonsoft.Json.JsonConvert.SerializeObject(new
                {
                    Ids = itemids.Skip(count).Take(READ_LIMIT).ToArray(),
                    ReturnKeys = selectFields,
                }, Formatting.None);

                LambdaResult lambdaInvokeResult = await LambdAuthLogin.InvokeLambdaAsync(accountName, LambdaUserTableQueryAlias, json, credentials, credentialToken);
                if(lambdaInvokeResult.succeeded == false)
                {
                    // A failed call or bad JSON still adds an empty Response, so one entry is kept
                    // per slice.
                    responses.Add(new Response());
                    count += READ_LIMIT;
                    continue;
                }

                try
                {
                    var result = lambdaInvokeResult.responseObject.FromJson<Response>();
                    responses.Add(result);
                    onProgressCallback?.Invoke(result,count,itemids.Count,null);
                }
                catch(System.Exception)
                {
                    responses.Add(new Response());
                }
            
                count += READ_LIMIT;
            }
        
            return responses;
        }

        public static async Task<TableResolverResponse> SendToResolveTable<T>(string accountName, Credentials credentials, string tableName, string userKeyName, string sortKeyName, List<DeltaDTO> deltas)
        {
            // Callers must split deltas into groups of at most WRITE_CAPACITY before calling.
            if (deltas.Count > WRITE_CAPACITY)
            {
                throw new System.Exception($"CloudService.PutLogData: Write capacity exceeded {deltas.Count}/{ WRITE_CAPACITY}");
            }

            TableResolverResponse dataResult = null;
            string json = Newtonsoft.Json.JsonConvert.SerializeObject(new
            {
                TableName = tableName,
                UserKeyName = userKeyName,
                SortKeyName = sortKeyName,
                Deltas = deltas
            },Formatting.Indented);
            Debug.Log($"SendToResolveTable.Request:\n" + json);
            if (IsNUnitTest == false)
            {
                LambdaResult lambdaInvokeResult = await LambdAuthLogin.InvokeLambdaAsync(accountName, LambdaUserTableResolverAlias, json, credentials, credentials.SessionToken);
                dataResult = Newtonsoft.Json.JsonConvert.DeserializeObject<TableResolverResponse>(lambdaInvokeResult.responseObject);
            }
            else
            {
                // NUNIT only because our nunit credential cannot use LambdAuth
                var lambdaResult = await LambdaInvoker.InvokeLambdaFunctionAsync(credentials.GetCredentials().AccessKey, credentials.GetCredentials().SecretKey, credentials.SessionToken, "ca-central-1", LambdaUserTableResolverAlias, json);
                dataResult = Newtonsoft.Json.JsonConvert.DeserializeObject<TableResolverResponse>(lambdaResult);
            }
            
            Debug.Log($"SendToResolveTable.Result: {dataResult.ToJson(true)}");
            return dataResult;
        }
    }
}
