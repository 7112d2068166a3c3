/*
 * Helpers that select the widget annotations of a template page and turn them into FormField
 * objects. Each annotation is identified by a title taken from its parent field when it has one.
 * Callers filter annotations with a predicate such as IsAnnotationInDictionary. They then build a
 * FormField linked to the AcroForm field with the same title.
 */
using PdfSharpCore.Pdf;
using PdfSharpCore.Pdf.AcroForms;
using PdfSharpCore.Pdf.Advanced;
using PdfSharpCore.Pdf.Annotations;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Assets.Scripts.Printing.Printer.Pdf
{
    public static class PdfAnnotionSplitter
    {
        /// <summary>
        /// Widgets that belong to a field carry the name in the parent's /T entry; a widget without
        /// /Parent uses its own title.
        /// </summary>
        public static string GetAnnotationTitle(PdfAnnotation annotation)
        {

            var parentRef = annotation.Elements["/Parent"] as PdfReference;
            if (parentRef == null)
            {
                return annotation.Title;
            }
            var parent = parentRef.Value as PdfDictionary;
            return parent.Elements["/T"].ToString();
        }

        public static bool IsAnnotationInDictionary(PdfAnnotation annotation, Dictionary<string, string> fieldsDictionary)
        {
            var annotationTitle = PdfAnnotionSplitter.GetAnnotationTitle(annotation);
            // True only if the title is a key whose value is neither null nor empty, so blank
            // values are skipped.
            return fieldsDictionary.ContainsKey(annotationTitle) && !string.IsNullOrEmpty(fieldsDictionary[annotationTitle]);
        }

        public static bool IsGraphAnnotationRenderTargetAvailable(PdfAnnotation annotation)
        {
            var annotationTitle = PdfAnnotionSplitter.GetAnnotationTitle(annotation);
            return annotationTitle == Assets.Scripts.Printing.Model.DiveLogPrintingModel.DIVE_GRAPH_FIELD;
        }

        /// <summary>
        /// Keeps the annotations for which condtion returns true, in their original order, passing
        /// the same dictionary to every call.
        /// </summary>
        public static PdfAnnotation[] CollectAnnotationsFromDictionary(PdfAnnotation[] annotations, Dictionary<string, string> fieldsDictionary, Func<PdfAnnotation, Dictionary<string, string>, bool> condtion)
        {
            var collectedAnnotaions = new List<PdfAnnotation>();
            foreach (var annotation in annotations)
            {
                if (condtion(annotation, fieldsDictionary))
                {
                    collectedAnnotaions.Add(annotation);
                }
            }
            return collectedAnnotaions.ToArray();
        }

        public static FormField CreateFormFieldFromAnnotation(PdfAnnotation annotation, PdfPage page, PdfDocument templateDocument)
        {
            var annotationTitle = PdfAnnotionSplitter.GetAnnotationTitle(annotation);
            // The AcroForm field is looked up by the same title. The initializer assigns Field
            // after the constructor has run, so the annotation's /DA and /Q take precedence over
            // the field's.
            var acroField = templateDocument.AcroForm.Fields[annotationTitle];
            var field = new FormField(annotationTitle, annotation, page)
            {
                Field = acroField
            };
            return field;
        }
    }
}
