/*
 * Returns the first otherData element that is a T, or default(T) when there is none.
 */
namespace quaritor.Neptune
{
    public static class OtherDataUtils
    {
        public static T Get<T>(object[] objs)
        {
            foreach (object obj in objs)
            {
                if (obj is T result)
                {
                    return result;
                }
            }
            return default;
        }
    }
}
