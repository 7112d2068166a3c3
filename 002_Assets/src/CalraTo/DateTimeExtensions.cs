using System;

namespace CalraTo
{
	/// <summary>
	/// Unix time helpers. Times are taken at face value: a time's Kind is not converted, so a
	/// dive's local clock time and a UTC sync time both map to the seconds their digits show.
	/// </summary>
	public static class DateTimeExtensions
	{
		private static readonly DateTime Epoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

		public static DateTime FromUnixTimeStamp(this DateTime dateTime, uint timestamp)
		{
			return Epoch.AddSeconds(timestamp);
		}

		public static DateTime FromUnixTime(uint timestamp)
		{
			return Epoch.AddSeconds(timestamp);
		}

		/// <summary>
		/// Whole seconds since 1970; times before 1970 give 0.
		/// </summary>
		public static uint ToUnixTimeStamp(this DateTime dateTime)
		{
			var seconds = (DateTime.SpecifyKind(dateTime, DateTimeKind.Utc) - Epoch).TotalSeconds;
			return seconds <= 0 ? 0 : (uint)seconds;
		}

		public static uint ToLocalUnixTimeStamp(this DateTime localDateTime)
		{
			return ToUnixTimeStamp(localDateTime);
		}

		public static long EpochTotalMilliseconds(this DateTime dateTime)
		{
			return (long)(DateTime.SpecifyKind(dateTime, DateTimeKind.Utc) - Epoch).TotalMilliseconds;
		}

		public static DateTime FromUnixTime(this long timestamp)
		{
			return Epoch.AddSeconds(timestamp);
		}

		public static DateTime EpochMsToDateTime(this DateTime dateTime, long epochMilliseconds)
		{
			return Epoch.AddMilliseconds(epochMilliseconds);
		}

		public static DateTime RemoveMs(this DateTime dateTime)
		{
			return new DateTime(dateTime.Ticks - dateTime.Ticks % TimeSpan.TicksPerSecond, dateTime.Kind);
		}
	}
}
