using UnityEngine;

namespace Assets.Scripts.Printing.Model
{
    /// <summary>
    /// Contains the data for a Pdf page layout
    /// </summary>
    public class PdfPageLayoutOptionModel
    {
        /// <summary>
        /// The label of the layout option
        /// </summary>
        public string Label { get; set; }

        /// <summary>
        /// The file name of the layout option
        /// </summary>
        public string FileName { get; set; }
    }
}
