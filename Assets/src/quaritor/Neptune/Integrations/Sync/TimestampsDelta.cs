using System.Collections.Generic;

namespace quaritor.Neptune.Integrations.Sync
{
	public class TimestampsDelta : Dictionary<string, long>
	{
		public TimestampsDelta Merge( TimestampsDelta other )
		{
			return Merge( this, other );
		}

		/// <summary>
		/// Returns a new map with the union of keys, where the larger timestamp wins. Example:
		/// local {a:5, b:2} and remote {a:7, c:1} give {a:7, b:2, c:1}. Neither input is changed.
		/// </summary>
		public static TimestampsDelta Merge( TimestampsDelta local, TimestampsDelta remote )
		{
			TimestampsDelta result = new TimestampsDelta();
			foreach ( KeyValuePair<string, long> localDelta in local )
			{
				// take the newer of the two timestamps
				if ( remote.TryGetValue( localDelta.Key, out var remoteTimestamp ) )
				{
					result[localDelta.Key] = localDelta.Value > remoteTimestamp ? localDelta.Value : remoteTimestamp;
					continue;
				}

				// we don't have a remote timestamp so we just take the local
				result[localDelta.Key] = localDelta.Value;
			}

			// Now add any remote deltas that are not in local
			foreach ( KeyValuePair<string, long> remoteDelta in remote )
			{
				if ( !local.ContainsKey( remoteDelta.Key ) )
					result[remoteDelta.Key] = remoteDelta.Value;
			}

			return result;
		}
	}
}
