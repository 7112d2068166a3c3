using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace quaritor.Neptune
{
    public partial class NeptuneTable
    {
        /// <summary>
        /// The ids of what a get with no ids brings back through the pipeline.
        /// </summary>
        public async Task<List<string>> GetNIds<T>(params object[] otherData)
        {
            var results = await Get<T>(new List<string>(), otherData);
            return results.Items.OfType<INeptuneId>().Select(x => x.NId).ToList();
        }
    }
}
