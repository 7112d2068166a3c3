/*
 * Extends the shared dive_logs schema row with an integer end timestamp.
 */
namespace Assets.Scripts.Persistence.LocalCache.Schema.shearwaterDesktop
{
    public class dive_logs:Schema.dive_logs
    {
        public int endTimestamp { get; set; }
    }
}
