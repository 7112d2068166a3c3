/*
 * Overview detail levels; None is described by the text false, not none.
 */
using Mapbox.Directions;
namespace Mapbox.MapMatching
{
	public enum Overview
	{
		[System.ComponentModel.Description("full")]
		Full = 0,
		[System.ComponentModel.Description("simplified")]
		Simplified = 1,
		[System.ComponentModel.Description("false")]
		None = 2,
	}
}
