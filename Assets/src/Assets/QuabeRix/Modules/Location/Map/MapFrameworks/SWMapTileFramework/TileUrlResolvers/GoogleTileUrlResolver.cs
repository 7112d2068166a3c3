/*
 * Defines a tile URL resolver that builds a GET request with a buffered download handler for each
 * tile and tags its tiles with the key prefix "G". It also defines the JSON shapes for a tile
 * session request and its reply. StoreSessionKey is a coroutine that posts map type, language and
 * region as JSON to the tile session endpoint, then parses the reply into TileSessionData. It
 * stops early on a transport failure or a non-200 status.
 */
using System;
using System.Collections;
using System.Text;
using System.Collections.Generic;
using Assets.QuabeRix.Modules.Location.Map.MapFrameworks.SWMapTileFramework.Models;
using Newtonsoft.Json;
using UnityEngine;
using UnityEngine.Networking;

namespace Assets.QuabeRix.Modules.Location.Map.MapFrameworks.SWMapTileFramework.TileUrlResolvers
{
	/// <summary>
	/// Newtonsoft serializes this as the session request body, so these lower-case field names
	/// become the JSON keys.
	/// </summary>
	internal class GoogleTileRequestParams
	{
		public string mapType;
		public string language;
		public string region;
	}

	/// <summary>
	/// Holds the session reply; Newtonsoft matches JSON keys to these field names without regard to
	/// case by default.
	/// </summary>
	internal class TileSessionData
	{
		public string session;
		public string expiry;
		public int    tileWidth;
		public string imageFormat;
		public int    tileHeight;
	}

	[Obsolete]
	internal class GoogleTileUrlResolver : IResolveTileUrls
	{
		private string apiKey     = "YOUR_GOOGLE_MAPS_API_KEY";
		private string sessionKey = "";

		public Dictionary<string, SWMapTile> DisplayedTiles { get; set; } = new Dictionary<string, SWMapTile>();

		public UnityWebRequest GetWebRequestForTile( float lat, float lon, int zoom )
		{
			return new UnityWebRequest( "", "GET", new DownloadHandlerBuffer(), null );
		}

		public string GetTileFrameworkKeyPrefix()
		{
			return "G";
		}

		IEnumerator StoreSessionKey()
		{
			string                   url      = $"https://tile.googleapis.com/v1/createSession?key={apiKey}";
			GoogleTileRequestParams  row      = new GoogleTileRequestParams {mapType = "roadmap", language = "en-US", region = "US"};
			string                   jsonData = JsonConvert.SerializeObject(row);
			UnityWebRequest          request  = new UnityWebRequest(url, "POST");
			byte[] bodyRaw = Encoding.UTF8.GetBytes(jsonData);
			request.uploadHandler   = new UploadHandlerRaw(bodyRaw);
			request.downloadHandler = new DownloadHandlerBuffer();
			request.SetRequestHeader("Content-Type", "application/json");
			// Yielding the send operation suspends the coroutine until the request finishes, so
			// this only runs when driven by StartCoroutine or a similar driver.
			yield return request.SendWebRequest();

			// A request can succeed at the transport level and still return a non-200 code, so
			// both checks are needed.
			if ( request.result != UnityWebRequest.Result.Success || request.responseCode != 200 )
			{
				yield break;
			}

			TileSessionData data = JsonConvert.DeserializeObject<TileSessionData>( Encoding.UTF8.GetString( request.downloadHandler.data ));
			string                      session = data.session;
		}
	}
}
