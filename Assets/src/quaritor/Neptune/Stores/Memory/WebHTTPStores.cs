/*
 * Fetches objects with HTTP GET, treating each id as an absolute URL and deserializing the
 * response body as JSON into T. One thread-pool task runs per URL, and the method blocks until all
 * of them finish before returning a completed task.
 */
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using Newtonsoft.Json;

namespace quaritor.Neptune.Stores.Memory
{
    public partial class WebHTTPStores : INeptuneStore, ICommit, IGet, IDelete, IGetNIds
    {
        public Task<StoreResult<T>> GetAsync<T>(List<string> ids, params object[] otherData)
        {
            // Each id must be an absolute URI, otherwise the Uri constructor throws before any
            // request starts.
            var uris = Enumerable.Select(ids, (id) => new System.Uri(id)).ToList();
            var tasks = new List<Task<StoreResult<T>>>();
            var result = new List<T>();
            
            foreach(var url in uris)
            {
                var task = Task.Run(() =>
                {
                    // Make an HTTP request to the url and get the response
                    string json;
                    using (var client = new HttpClient())
                    using (var response = client.GetAsync(url).Result)
                    {
                        // A non-success status throws inside that task, and Task.WaitAll then
                        // throws an AggregateException, so no partial result is returned.
                        response.EnsureSuccessStatusCode();
                        json = response.Content.ReadAsStringAsync().Result;
                    }
                    // The shared list is locked because tasks add to it concurrently, so items
                    // appear in completion order rather than in the order of ids.
                    lock (result)
                    {
                        result.Add(JsonConvert.DeserializeObject<T>(json));
                    }
                    return new StoreResult<T>()
                    {
                        Items = result
                    };
                });
                tasks.Add(task);
            }
            var allTasks = tasks.ToArray();
            Task.WaitAll(allTasks);
            return Task.FromResult(new StoreResult<T>()
            {
                Items = result
            });
        }
    }
}
