using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Printing.Printer.PrintableVectrosityRuntime
{
    /// <summary>
    /// Stylised accordingly to the green add annotation box in PDF files
    /// </summary>
    public class PDFAnnotationBox : MonoBehaviour
    {
        public Text text;
        public Image fillImage;
        public Image borderImage;
    }

}
