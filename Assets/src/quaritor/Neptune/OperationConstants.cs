/*
 * Holds the CreatedAt sentinel that StoreUtils.UpdateTimeStamps replaces with the commit time.
 */
namespace quaritor.Neptune
{
    public class OperationConstants
    {
        public const long MIN_UNIX_TIME = -1;
    }
}
