/*
 * One page of a table query result; CloudServiceTable keeps paging while NextToken is non-empty
 * and ErrorCode is zero.
 */
namespace quaritor.Neptune.Integrations.Sync
{
    public class QueryResponse<T>
    {
        public int ErrorCode { get; set; }
        public string ErrorMessage { get; set; }
        public int Count { get; set; }
        public T[] Items { get; set; }
        public string Exception { get; set; }
        public string NextToken { get; set; }
    }
}
