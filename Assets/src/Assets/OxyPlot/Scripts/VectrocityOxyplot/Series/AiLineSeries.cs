/*
 * Extends an OxyPlot line series so its data is drawn as separate runs of points, with a
 * semi-transparent connector from the end of each run to the start of the next. A second list
 * holds X positions tagged with text. GetNearestStringToX measures only horizontal screen distance
 * and returns whichever is nearer to a screen point: a data value formatted with
 * NumberFormatString plus units, or a tag's text.
 */
namespace Assets.OxyPlot.Scripts.VectrocityOxyplot.Series
{
	using global::OxyPlot;
	using global::OxyPlot.Series;
	using System.Collections.Generic;
	using System.Linq;

	public class AiLineSeries : LineSeries
	{ 
		public string NumberFormatString = "0.0";

		/// <summary>
		/// Each inner list is drawn as its own polyline, and Render expects every list to be
		/// non-empty, because Last and First throw on an empty list.
		/// </summary>
		public List<List<DataPoint>> ValidDataPointSets = new List<List<DataPoint>>();
		public List<AiMessagePoint> AiMessagePoints = new List<AiMessagePoint>();

		public override void Render(IRenderContext rc)
		{
			VerifyAxes();
			var orc = GetClippingRect();
			rc.SetClip(orc);

			foreach (var pts in ValidDataPointSets)
			{
				var pts2 = pts.Select(this.Transform).ToList();
				this.RenderLine(rc, orc, pts2);
			}

			// Run i's last point is joined to run i+1's first point, so three runs give two
			// connectors. The connector uses the series colour at alpha 119 out of 255.
			for (var i = 0; i < (ValidDataPointSets.Count - 1); i++)
			{
				var p0 = ValidDataPointSets[i].Last();
				var p1 = ValidDataPointSets[i + 1].First();
				rc.DrawLine(new List<ScreenPoint> { Transform(p0), Transform(p1) }, OxyColor.FromAColor(119, ActualColor), StrokeThickness, LineStyleHelper.GetDashArray(LineStyle.Automatic), LineJoin, false);
			}

			if (LabelFormatString != null)
			{
				RenderPointLabels(rc, orc);
			}

			rc.ResetClip();

			if (LineLegendPosition != LineLegendPosition.None && !string.IsNullOrEmpty(Title))
			{
				// only draw the custom legend if a title is specified
				RenderLegendOnLine(rc, orc);
			}
		}

		/// <summary>
		/// startIdx skips message points only; data points are always searched in full. If a data
		/// point is 4 px away and a message is 6 px away, the formatted Y plus unitsString is
		/// returned. A tie goes to the message, because the test is strictly less. With both lists
		/// empty the result is a default message's Message, which is null.
		/// </summary>
		public string GetNearestStringToX(int startIdx, ScreenPoint point, string unitsString)
		{
			var closestAiMessage = new AiMessagePoint();
			var aiMessageDist = double.MaxValue;
			foreach (var pt in AiMessagePoints.Skip(startIdx))
			{
				if (!this.IsValidPoint(pt.X, point.Y))
				{
					continue;
				}

				var spt = XAxis.Transform(pt.X, point.Y, YAxis);
				var dist = System.Math.Abs(spt.X - point.X);
				if (dist < aiMessageDist)
				{
					closestAiMessage = pt;
					aiMessageDist = dist;
				}
			}
			
			var closestDp = new DataPoint();
			var dpDist = double.MaxValue;
			foreach (var pt in ValidDataPointSets)
			{
				foreach (var dp in pt)
				{
					if (!this.IsValidPoint(dp))
					{
						continue;
					}

					var spt = XAxis.Transform(dp.X, dp.Y, YAxis);
					var dist = System.Math.Abs(spt.X - point.X);
					if (dist < dpDist)
					{
						closestDp = dp;
						dpDist = dist;
					}
				}
			}
			if (dpDist < aiMessageDist)
			{
				// the user is closer to a depth point than an AI message
				return closestDp.Y.ToString(NumberFormatString) + unitsString;
			}
			
			// the user must be closer to an AI message
			return closestAiMessage.Message;
		}

		public struct AiMessagePoint
		{
			public float X;
			public string Message;
		}

	}
}
