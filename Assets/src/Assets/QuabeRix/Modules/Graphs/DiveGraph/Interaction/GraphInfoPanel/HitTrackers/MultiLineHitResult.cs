/*
 * A tracker hit result that carries an array of raw values and formats any one of them, through an
 * indexer, as a fixed-width string.
 */
using System.Runtime.CompilerServices;
using OxyPlot;

namespace Assets.QuabeRix.Modules.Graphs.DiveGraph.Interaction.GraphInfoPanel.HitTrackers
{
    public class MultiLineHitResult : TrackerHitResult
    {
        public double[] Values { get; private set; }

        public MultiLineHitResult(double[] values)
        {
            Values = values;
        }

        [IndexerName("ValueString")]
        public string this[int index]
        {
            get
            {
                // Width 7, right-aligned. Indices 1 and 4 show no decimals and end in three
                // literal spaces, so 12.6 becomes "  13   ". Every other index shows up to two
                // decimals, so 12.345 becomes "  12.35". An index outside Values throws.
                var numberFormat = "{0,7:" + (((index == 1) || (index == 4))
                                       ? "###0   }"
                                       : "###0.0#}");

                return string.Format(numberFormat, Values[index]);
            }
        }
    }
}
