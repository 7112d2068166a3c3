/*
 * Maps a device model name to a product page URL by exact, case-sensitive string match. Any
 * unknown or null name returns the bare base URL.
 */
namespace Assets.Scripts.Communication.DeviceCommunication.Helpers
{
    public class ProductPageHelper
    {
        private static string _baseURL = "https://www.divecomputers.example";

        public static string GetProductPageUrlForDevice(string modelName)
        {
            // Several models share a page: "Petrel" and "Petrel 2" both get the /petrel/ path, and
            // "Tern" and "Tern Tx" the /tern/ path. A near miss such as "petrel 2" or "Perdix Ai"
            // falls through to the base URL.
            switch (modelName)
            {
                case "Pursuit":
                    return _baseURL + "/downloads/other-downloads/";
                case "Predator":
                    return _baseURL + "/predator/";
                case "Petrel":
                case "Petrel 2":
                    return _baseURL + "/petrel/";
                case "NERD":
                    return _baseURL + "/nerd/";
                case "Perdix":
                    return _baseURL + "/perdix/";
                case "Perdix AI":
                    return _baseURL + "/perdix-ai/";
                case "NERD 2":
                    return _baseURL + "/nerd-2/";
                case "Teric":
                    return _baseURL + "/teric/";
                case "Peregrine":
                    return _baseURL + "/peregrine/";
                case "Tern":
                case "Tern Tx":
                    return _baseURL + "/tern/";
            }

            return _baseURL;
        }
    }
}
