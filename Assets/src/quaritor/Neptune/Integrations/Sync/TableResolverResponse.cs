/*
 * JSON reply of a table resolver call, holding deltas, processed ids and messages.
 */
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using quaritor.Neptune.Pipeline;

namespace quaritor.Neptune.Integrations.Sync
{
	public class TableResolverResponse
	{
		[JsonProperty( "errorCode" )]
		public int Code { get; set; }

		[JsonProperty( "deltas" )]
		public List<StoreDelta> Deltas { get; set; }

		[JsonProperty( "returnDeltaCount" )]
		public int ReturnDeltaCount { get; set; }

		[JsonProperty( "processedIds" )]
		public string[] ProcessedIds { get; set; }

		[JsonProperty( "messages" )]
		public List<Message> Messages { get; set; } = new();

		/// <summary>
		/// Success is true when no message has a non-zero code, so an empty list counts as success;
		/// errorCode is not checked.
		/// </summary>
		public bool Success => Messages.Where( x => x.Code != 0 ).Count() == 0;
	}
}
