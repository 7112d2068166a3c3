/*
 * Target type for the API-key JSON that ConfigDataSetController parses; PositionStack holds one
 * key.
 */
namespace Assets.QuabeRix.App.ConfigData.Models
{
    public class WebServicesApiKeys
    {
        public string PositionStack;
    }
}
