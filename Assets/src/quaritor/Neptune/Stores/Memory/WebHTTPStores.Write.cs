using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using Newtonsoft.Json;

namespace quaritor.Neptune.Stores.Memory
{
    /// <summary>
    /// The writing half of the web store: an item's NId is its absolute URL, as in GetAsync.
    /// </summary>
    public partial class WebHTTPStores
    {
        public async Task<StoreResult<T>> CommitAsync<T>(List<T> items, params object[] otherData)
        {
            using var client = new HttpClient();
            foreach (var item in items)
            {
                var content = new StringContent(JsonConvert.SerializeObject(item), Encoding.UTF8, "application/json");
                (await client.PutAsync((item as INeptuneObject).NId, content)).EnsureSuccessStatusCode();
            }
            return new StoreResult<T>() { Items = items };
        }

        public async Task<StoreResult<T>> DeleteAsync<T>(List<string> ids, params object[] otherData)
        {
            var deleted = (await GetAsync<T>(ids)).Items;
            using var client = new HttpClient();
            foreach (var id in ids)
            {
                (await client.DeleteAsync(id)).EnsureSuccessStatusCode();
            }
            return new StoreResult<T>() { Deleted = deleted };
        }

        /// <summary>
        /// otherData names the URL of the collection, which answers a JSON array of the items.
        /// </summary>
        public async Task<List<string>> GetNIds<T>(params object[] otherData)
        {
            using var client = new HttpClient();
            var json = await client.GetStringAsync(OtherDataUtils.Get<string>(otherData));
            return JsonConvert.DeserializeObject<List<T>>(json).Select(item => (item as INeptuneObject).NId).ToList();
        }
    }
}
