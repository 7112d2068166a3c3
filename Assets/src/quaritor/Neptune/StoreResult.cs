/*
 * Defines the result object that stores return, with optional added, updated and deleted lists.
 * Also defines a helper that stamps modification and creation times on committed objects.
 */
using System.Collections.Generic;
using System.Linq;
using quaritor.Neptune.Pipeline;

#nullable enable
namespace quaritor.Neptune
{
    public class StoreResult<T>
    {
        public ActionType ActionType { get; set; }
        public List<T> Items { get; set; }
        
        /// <summary>
        /// Computed on each read. It throws if any item does not implement INeptuneId, and also
        /// when Items is null.
        /// </summary>
        public List<string> NIds => Items.Cast<INeptuneId>().Select(x => x.NId).ToList();
        public List<T>? Added { get; set; }
        public List<T>? Updated { get; set; }
        public List<T>? Deleted { get; set; }

        public static StoreResult<T> Create(ActionType actionType, List<T> items, List<T>? added = null, List<T>? updated = null, List<T>? deleted = null)
        {
            return new StoreResult<T>()
            {
                ActionType = actionType,
                Items = items,
                Added = added,
                Updated = updated,
                Deleted = deleted
            };
        }
    }

    public static class StoreUtils
    {
        internal static void UpdateTimeStamps<T>(List<T> items, long unixTime)
        {
            // Each item must implement INeptuneObject. CreatedAt changes only while it is still
            // -1, so committing at 1000 and then at 2000 leaves CreatedAt 1000 and ModifiedAt
            // 2000.
            items.Cast<INeptuneObject>().ToList().ForEach(item =>
            {
                item.ModifiedAt = unixTime;
                if (item.CreatedAt == OperationConstants.MIN_UNIX_TIME)
                {
                    item.CreatedAt = unixTime;
                }
            });
        }
    }
}
