/*
 * Looks up a "#RRGGBB" colour string and a stroke thickness for an OxyPlot series. Each lookup
 * runs the series through a table that pairs a type test with a value extractor. Both public
 * getters use one generic lookup, which returns the value of the first matching entry cast to the
 * requested type. The last entry in each table accepts any series, so unsupported types give "" or
 * 0.0.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using OxyPlot.Series;

namespace Assets.Scripts.Graph.VectrocityOxyplot.PloteView.VectrocityInfoPanel {
  public static class VectrocityColourUtility {
    // Colour and thickness comparison dictionaries.  Seemed like the cleanest way to do this.
    private static readonly Dictionary<Func<Series, bool>, Func<Series, Object>> _seriesColourMapReference
      = new Dictionary<Func<Series, bool>, Func<Series, object>>() {
        {
          series => series is LineSeries,
          series => OxyColourToHex(((LineSeries)series).Color)
        },
        
        {
          series => series is AreaSeries,
          series => OxyColourToHex(((AreaSeries)series).Color)
        },
        {
          series => series is LinearBarSeries,
          series => OxyColourToHex(((LinearBarSeries)series).FillColor)
        },
        {
          series => true,
          series => ""
        }
      };

    /// <summary>
    /// The extractors return boxed values that GetSeriesValue&lt;double&gt; unboxes. Unboxing to
    /// double needs an exact boxed double, which is why the fallback is 0.0 rather than 0.
    /// </summary>
    private static readonly Dictionary<Func<Series, bool>, Func<Series, object>> _seriesStrokeThicknessReference
      = new Dictionary<Func<Series, bool>, Func<Series, object>>() {
        {
          series => series is LineSeries,
          series => ((LineSeries)series).StrokeThickness
        },
        
        {
          series => series is AreaSeries,
          series => ((AreaSeries)series).StrokeThickness
        },
        {
          series => series is LinearBarSeries,
          series => ((LinearBarSeries)series).StrokeThickness
        },
        {
          series => true,
          series => 0.0
        }
      };


    /// <summary>
    /// Alpha is dropped and each channel becomes two uppercase hex digits, so R=255, G=128, B=0
    /// gives "#FF8000".
    /// </summary>
    public static string OxyColourToHex(global::OxyPlot.OxyColor oxyColour) { 
      return "#" + oxyColour.R.ToString("X2") + oxyColour.G.ToString("X2") + oxyColour.B.ToString("X2");
    }

    public static string GetSeriesColourString(Series series) {
      return GetSeriesValue<string>(_seriesColourMapReference, series);
    }


    public static double GetSeriesStrokeThickness(Series series) {
      return GetSeriesValue<double>(_seriesStrokeThicknessReference, series);
    }


    private static T GetSeriesValue<T>(Dictionary<Func<Series, bool>, Func<Series, Object>> map, Series series) {
      
      object colourString = null;
      // Where is lazy, so the body runs for the first matching entry only and returns at once.
      // Because of the catch-all entries, both tables have a match for any series.
      foreach (var item in map.Where(item => item.Key(series))) {
        colourString = item.Value(series);
        return (T)colourString;
      }

      // Reached only when no predicate matches, giving null cast to T.
      return (T)colourString;
    }
  }
}
