/*
 * One extracted location probe: position, start time, duration, speed, bearing, distance and a
 * quality flag.
 */
namespace Mapbox.ProbeExtractorCs
{
	public struct Probe
	{
		public double Latitude;
		public double Longitude;
		public long StartTime;
		public long Duration;
		public double Speed;
		public double Bearing;
		public double Distance;
		public bool IsGood;
	}
}
