/*
 * Holds the x-axis key that the series below bind to, so every time-based series shares one axis.
 */
namespace Assets.Scripts.Graph.AxesSeries
{
    public class Constants
    {
        public const string XAxisKeyTime = "TIME";
    }
}
