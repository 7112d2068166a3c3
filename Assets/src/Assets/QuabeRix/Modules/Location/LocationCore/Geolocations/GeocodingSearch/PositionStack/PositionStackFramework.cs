/*
 * Queries the PositionStack geocoding web API by place name (forward) or by coordinates (reverse)
 * and turns the JSON reply into GeolocationSite objects. Each query builds a URL and sends a GET
 * through UnityWebRequest. The reply's "data" array is parsed item by item into PSGeocodingModel,
 * and each model is mapped into a site with an optional bounding box. Failed or cancelled requests
 * give an empty list rather than an error.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Networking;
using Newtonsoft.Json;
using System;
using System.Threading.Tasks;
using System.Net;
using Assets.QuabeRix.Modules.Location.LocationCore.Models;
using Assets.QuabeRix.Modules.Location.LocationCore.Util;
using Castle.Core.Internal;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json.Serialization;
using System.Globalization;

namespace Assets.QuabeRix.Modules.Location.LocationCore.Geolocations.GeocodingSearch.PositionStack
{
    class PositionStackFramework : IWantAGeolocation
    {
        /// <summary>
        /// Sent as the access_key parameter of every request.
        /// </summary>
        private readonly string _apiKey = "YOUR_POSITIONSTACK_API_KEY";
        // The SWC_GEOCODING_URL setting points the search at another server, such as the local one.
        private readonly string _positionStackAPIURL = Environment.GetEnvironmentVariable("SWC_GEOCODING_URL") ?? "https://api.positionstack.com/v1";
        /// <summary>
        /// Caps each reply at 4 results through the limit parameter.
        /// </summary>
        private readonly int _queryLimit = 4;

        /// <summary>
        /// A fixed culture makes coordinates always use a dot as the decimal separator, whatever
        /// the device's locale.
        /// </summary>
        private readonly CultureInfo SearchCulture = new CultureInfo("en-US");

        public async Task<List<GeolocationSite>> GetLocationsWithName(string targetName, string languageCode = "en")
        {
            UnityWebRequest request = new UnityWebRequest(GetURLForQuery(targetName, languageCode, reverseGeocode: false), "GET");
            request.downloadHandler = new DownloadHandlerBuffer();
            return (await FirePayloadWebRequest(request)).ToList();
        }

        public async Task<List<GeolocationSite>> GetLocationsForCoordinates(GPSCoordinates coordinates, string languageCode = "en")
        {
            // F5 rounds to five decimals, so latitude 12.3456789 and longitude -45.1 give the
            // query "12.34568,-45.10000".
            string geocodeQueryString = coordinates.Latitude.ToString("F5", SearchCulture) + "," + coordinates.Longitude.ToString("F5", SearchCulture);
            UnityWebRequest request = new UnityWebRequest(GetURLForQuery(geocodeQueryString, languageCode, reverseGeocode: true), "GET");
            request.downloadHandler = new DownloadHandlerBuffer();
            return (await FirePayloadWebRequest(request)).ToList();
        }

        private async Task<GeolocationSite[]> FirePayloadWebRequest(UnityWebRequest request)
        {
            try
            {
                await request.SendWebRequest();
                // Both a successful transport result and HTTP 200 are required; anything else
                // gives an empty result.
                if (request.result == UnityWebRequest.Result.Success && request.responseCode == (long)HttpStatusCode.OK)
                {
                    var parsedData = GetParsedGeocodingData(request.downloadHandler.text);
                    return ConvertModelToGPSSearchResult(parsedData);
                }
                else
                {
                    return CreateNullResult();
                }
            }
            catch (TaskCanceledException)
            {
                // Only cancellation is caught here; other exceptions, such as a reply that is not
                // valid JSON, reach the caller.
                return CreateNullResult();
            }
        }

        private GeolocationSite[] CreateNullResult()
        {
            // Parsing null yields an empty list, so this always returns an empty array.
            var geocodingResults = GetParsedGeocodingData(null);
            return ConvertModelToGPSSearchResult(geocodingResults);
        }
       
        private string GetURLForQuery(string queryString, string languageCode, bool reverseGeocode)
        {
            var urlString = _positionStackAPIURL;
            string apiCallType = reverseGeocode ? "/reverse" : "/forward";
            // A forward search for "Blue Hole" gives the base URL followed by
            // "/forward?access_key=<key>&query=Blue%20Hole&limit=4&language=en&bbox_module=1". The
            // language code is appended unescaped.
            return urlString +
                apiCallType +
                "?access_key=" + _apiKey +
                "&query=" + Uri.EscapeDataString(queryString ?? "") +
                string.Format("&limit={0}", _queryLimit) +
                "&language=" + languageCode +
                "&bbox_module=1";
        }

        private List<PSGeocodingModel> GetParsedGeocodingData(string data)
        {
            List<PSGeocodingModel> result = new List<PSGeocodingModel>();
            if (data.IsNullOrEmpty())
            {
                return result;
            }
            JsonSerializerSettings serializeSettings = new JsonSerializerSettings();
            // The handler only logs. Since it does not mark the error handled, the serializer
            // still throws and the empty catch below drops that item.
            serializeSettings.Error = SerializeError;

            // Expects a top-level "data" member whose children are the individual results.
            var jContainer = (JObject.Parse(data))["data"].Children();
            foreach (var jsonObj in jContainer)
            {
                // Items that are null or have no child tokens, such as an empty object, are
                // skipped.
                if (jsonObj.IsNullOrEmpty())
                {
                    continue;
                }
                try
                {
                    var resultItem = JsonConvert.DeserializeObject<PSGeocodingModel>(jsonObj.ToString(), serializeSettings);
                    if (resultItem == null)
                    {
                        continue;
                    }
                    result.Add(resultItem);
                }
                catch { }
            }
            return result;
        }

        private void SerializeError(object sender, ErrorEventArgs args)
        {
            Debug.Log("PositionStackFramework failed to deserialize result: " + args.ErrorContext.Error.Message);
        }

        private GeolocationSite[] ConvertModelToGPSSearchResult(List<PSGeocodingModel> geocodingData)
        {
            List<GeolocationSite> result = new List<GeolocationSite>();
            foreach(PSGeocodingModel psCodingData in geocodingData)
            {
                GeolocationSite newSite = new GeolocationSite();
                newSite.Name = psCodingData.name;
                newSite.Region = psCodingData.region;
                newSite.Country = psCodingData.country;
                newSite.CountryCode = psCodingData.country_code;
                // Latitude and longitude arrive as strings in the model and are converted to
                // numbers by the helper.
                newSite.Latitude = GeocoordinateHelperUtil.ConvertCoordinateStringToValue(psCodingData.latitude);
                newSite.Longitude = GeocoordinateHelperUtil.ConvertCoordinateStringToValue(psCodingData.longitude);
                // Only name, region, country, country code and position are copied; the other
                // model fields are not used.
                BoundingBox boundingBox = GetBoundingBoxFromResult(psCodingData);
                if (boundingBox != null)
                {
                    newSite.BoundingBox = boundingBox;
                }
                result.Add(newSite);
            }
            return result.ToArray();
        }

        private BoundingBox GetBoundingBoxFromResult(PSGeocodingModel psCodingData)
        {
            // The array is read as [minLon, minLat, maxLon, maxLat], so [1, 2, 3, 4] gives MinLon
            // 1, MinLat 2, MaxLon 3, MaxLat 4. Any other length gives no box, and the site keeps
            // its default.
            if (psCodingData.bbox_module.IsNullOrEmpty()
                || psCodingData.bbox_module.Length != 4)
            {
                return null;
            }
            return new BoundingBox()
            {
                MinLon = psCodingData.bbox_module[0],
                MinLat = psCodingData.bbox_module[1],
                MaxLon = psCodingData.bbox_module[2],
                MaxLat = psCodingData.bbox_module[3],
            };
        }
    }

    /// <summary>
    /// Public fields named after the JSON keys and filled by Json.NET. Keys missing from a reply
    /// leave the empty-string defaults.
    /// </summary>
    class PSGeocodingModel
    {
        public string latitude = "";
        public string longitude = "";
        public string label = "";
        public string name = "";
        public string type = "";
        public string number = "";
        public string street = "";
        public string postal_code = "";
        public string confidence = "";
        public string region = "";
        public string region_code = "";
        public string administrative_area = "";
        public string neighbourhood = "";
        public string country = "";
        public string country_code = "";
        public string map_url = "";
        /// <summary>
        /// Requested by the bbox_module=1 parameter of every query; stays null when the reply has
        /// no such key.
        /// </summary>
        public double[] bbox_module;
    }
}
