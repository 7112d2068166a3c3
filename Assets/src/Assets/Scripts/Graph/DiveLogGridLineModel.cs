using OxyPlot;

namespace Assets.Scripts.Graph
{
    /// <summary>
    /// Style of the graph's major and minor grid lines.
    /// </summary>
    public class DiveLogGridLineModel
    {
        public LineStyle MajorGridLineStyle;
        public LineStyle MinorGridLineStyle;
        public double MajorGridLineThickness;
        public double MinorGridLineThickness;
        public DiveLogGridLineColourModel Colour = new DiveLogGridLineColourModel();
    }

    public class DiveLogGridLineColourModel
    {
        public OxyColor MajorGridLineColour;
        public OxyColor MinorGridLineColour;
    }
}
