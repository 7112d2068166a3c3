using System.Collections.Generic;
using Assets.OxyPlot.Scripts.PrintableOxyplot;

namespace Assets.Scripts.Printing.Model
{
    public class DiveLogPrintingModel
    {
        /// <summary>
        /// This is the template field title that the class comments name as the dive graph target.
        /// </summary>
        public static readonly string DIVE_GRAPH_FIELD = "dive_graph";
        
        public string diveId;
        public PrintableDiveLogPlotModel PrintableDiveLogPlotModel { get; set; }

        /// <summary>
        /// String to string maps.
        /// Key is the title of the PdfAnnotation(PdfTextField, PdfCheckBox).
        /// Values are contents of text fields or check box states for check boxes.
        /// Applies to PdfAnnotation created by PdfFormField.CreateAnnotation.
        /// </summary>
        public Dictionary<string, string> TextFieldsDictionary { get; set; } = new Dictionary<string, string>();

        /// <summary>
        /// Keys are annotation titles and values are handed to DrawImageForField along with the
        /// image folder. A title missing from this map throws, and the printer catches that and
        /// reports it.
        /// </summary>
        public Dictionary<string, string> ImageFieldsDictionary { get; set; } = new Dictionary<string, string>();

        /// <summary>
        /// Only text fields are listed here, one "key: value" pair per line. Image fields are left
        /// out.
        /// </summary>
        public override string ToString()
        {
            List<string> strings = new List<string>();
            foreach (var pair in TextFieldsDictionary)
            {
                strings.Add(pair.Key + ": " + pair.Value);
            }
            return string.Join("\n", strings);
        }
    }
}
