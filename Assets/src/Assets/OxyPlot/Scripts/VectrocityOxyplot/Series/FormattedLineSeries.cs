/*
 * Adds a line-series helper that formats, with NumberFormatString, the Y value of the point
 * GetNearestPointToX picks for a screen point.
 */
namespace Assets.OxyPlot.Scripts.VectrocityOxyplot.Series
{
	using global::OxyPlot;
	using global::OxyPlot.Series;
	
	using Assets.Scripts.VectrocityOxyplot;

	public class FormattedLineSeries : LineSeries
	{
		public string NumberFormatString = "0.0";

		public string GetNearestFormattedStringToX(int startIdx, ScreenPoint point)
		{
			var pt = this.GetNearestPointToX(startIdx, point).DataPoint.Y;
			return pt.ToString(NumberFormatString);
		}
	}
}
