/*
 * Flag set of map matching annotations. The values are powers of two so they combine with bitwise
 * OR; for example, Duration | Speed is 5.
 */
using System;
using Mapbox.Directions;
namespace Mapbox.MapMatching
{
	[Flags]
	public enum Annotations
	{
		[System.ComponentModel.Description("duration")]
		Duration = 1,
		[System.ComponentModel.Description("distance")]
		Distance = 2,
		[System.ComponentModel.Description("speed")]
		Speed = 4,
		[System.ComponentModel.Description("congestion")]
		Congestion = 8,
	}
}
