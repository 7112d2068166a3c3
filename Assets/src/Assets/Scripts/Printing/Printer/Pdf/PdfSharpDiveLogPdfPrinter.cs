/*
 * Copies the single page of a PDF template into an output PDF once per dive log, drawing the
 * model's graph, image and text values where the template's annotation fields sit. Open must run
 * first: it loads the template, loads or creates the output document and starts a report. Each
 * call to AddDiveLogPrintingModelToDocument appends one page. On that page the graph is drawn
 * first, and the image and text fields are drawn only once the graph drawing signals completion.
 * Close removes any remaining annotations, saves the output file and returns the report, which has
 * collected page counts, field titles and error messages across all calls.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Assets.Scripts.Printing.Model;
using PdfSharpCore.Pdf;
using PdfSharpCore.Pdf.Annotations;
using PdfSharpCore.Pdf.IO;
using PdfSharpCore.Drawing;

namespace Assets.Scripts.Printing.Printer.Pdf
{
    /// <summary>
    /// Saving PdfSharpCore document for printing.
    /// It can be thread bound, so need to check directions 'thread context'.
    /// https://pdfsharp.github.io/PDFsharp/articles/multi-threading.html
    /// </summary>
    public class PdfSharpDiveLogPdfPrinter
    {
        /// <summary>
        /// Folder used to resolve image field values, set by Open under the streaming assets path.
        /// </summary>
        private string _defaultImageFolder;
        private string _outputPath;
        /// <summary>
        /// Opened in Import mode so its pages can be added to another document through AddPage.
        /// </summary>
        private PdfDocument _templateDocument;
        /// <summary>
        /// Target of every appended page; it is saved to _outputPath and disposed in Close.
        /// </summary>
        private PdfDocument _outputDocument;
        /// <summary>
        /// One report shared by every AddDiveLogPrintingModelToDocument call between Open and
        /// Close, so its counters and lists accumulate.
        /// </summary>
        private DiveLogPdfPrinterReport _report;

        public PdfSharpDiveLogPdfPrinter()
        {
        }

        /// <summary>
        /// The override is a static member of AnnotationDrawFunctions, so it applies to every later
        /// draw in the process, not just to this printer instance.
        /// </summary>
        public void SetFont(string fontName)
        {
            AnnotationDrawFunctions.FontNameOverride = fontName;
        }

        /// <summary>
        /// Open the template file and output file.
        /// </summary>
        /// <param name="templatePath">Scanned pdf file.</param>
        /// <param name="outputPath">Pdf file for printing.
        /// This will apply all widgets in the template file.</param>
        public void Open(string templatePath, string outputPath)
        {
            // A fresh report per Open, so results from an earlier print session are not carried
            // over.
            _report = new DiveLogPdfPrinterReport();
            _outputPath = outputPath;
            _templateDocument = PdfReader.Open(templatePath, PdfDocumentOpenMode.Import);
            // For example, on Windows this gives the streaming assets path followed by
            // \PdfTemplates\Images.
            _defaultImageFolder = $"{UnityEngine.Application.streamingAssetsPath}{Path.DirectorySeparatorChar}PdfTemplates{Path.DirectorySeparatorChar}Images";
            
            // An existing output file is opened for modification, so new dive log pages are
            // appended after the pages it already has rather than replacing them.
            if (File.Exists(outputPath))
            {
                _outputDocument = PdfReader.Open(outputPath, PdfDocumentOpenMode.Modify);
            }
            else
            {
                _outputDocument = new PdfDocument();
            }
            _report.templatePages = _templateDocument.PageCount;
        }

        /// <summary>
        /// Close the document.
        /// Annotations are removed from the pages before saving.
        /// </summary>
        /// <returns>The report about print results.</returns>
        public DiveLogPdfPrinterReport Close()
        {
            // Create a new list to avoid modifying the collection while enumerating
            foreach (var page in _outputDocument.Pages)
            {
                // Output pages from an existing file, or from other sources, may still carry form
                // widgets; they are removed so only the drawn content remains in the saved file.
                foreach (var annotation in page.Annotations.ToList().OfType<PdfAnnotation>().ToList())
                {
                    page.Annotations.Remove(annotation);
                }
            }

            // Save must come before Close and Dispose, which release the document.
            _outputDocument.Save(_outputPath);
            _outputDocument.Close();
            _outputDocument.Dispose();
            return _report;
        }

        /// <summary>
        /// True once Open has assigned the output document.
        /// </summary>
        public bool IsOpen => _outputDocument != null;

        /// <summary>
        /// PdfSharpCore treat 'Title' field(called as 'T' in PDF) as field name.
        /// So diveLogPrintingModel use field name as dictionary key and PDF text as value,
        /// and the function finds fields and replace text as PDF values.
        /// It draws dive graph for the field name 'dive_graph'.
        /// </summary>
        public void AddDiveLogPrintingModelToDocument(DiveLogPrintingModel diveLogPrintingModel, int diveLogIndex, Action<DiveLogPdfPrinterReport> completeCallback = null)
        {
            // On a multi-page template this returns without drawing and without invoking
            // completeCallback, so a caller waiting on the callback gets no signal.
            if (_templateDocument.Pages.Count > 1)
            {
                UnityEngine.Debug.LogError("The template document is only able to have one page for now.");
                return;
            }
            
            foreach (PdfPage templatePage in _templateDocument.Pages)
            {
                // With the single-page check above, this loop runs once, so each call adds exactly
                // one page. The callback increments printedPages and hands the caller the shared,
                // cumulative report rather than a per-page one.
                ProcessAnnotations(_outputDocument, templatePage, diveLogPrintingModel, _templateDocument, _defaultImageFolder, diveLogIndex, _report,  (DiveLogPdfPrinterReport printReport) =>
                {
                    _report.printedPages++;
                    completeCallback?.Invoke(_report);
                });
            }
        }
        
        /// <summary>
        /// Process all the annotations in the template page as you want
        /// </summary>
        private static void ProcessAnnotations(PdfDocument outputDocument, PdfPage templatePage, DiveLogPrintingModel diveLogPrintingModel, PdfDocument templateDocument, string imageFolder, int diveLogIndex, DiveLogPdfPrinterReport report, Action<DiveLogPdfPrinterReport> completeCallback = null)
        {
            // The template page is copied without its annotations; the field values are drawn as
            // plain page content at the annotation positions instead.
            var newPage = outputDocument.AddPage(templatePage, AnnotationCopyingType.DoNotCopy);
            // This graphics context draws onto the new page and is disposed in both branches
            // below, but only after all drawing for the page has finished.
            var gfx = XGraphics.FromPdfPage(newPage);
            // Annotations are read from the template page, not the new page, because they were not
            // copied.
            var annotations = templatePage.Annotations.ToList().OfType<PdfAnnotation>().ToArray();
            // The template annotations are split into text and image groups using the model's two
            // dictionaries.
            var textAnnotations = PdfAnnotionSplitter.CollectAnnotationsFromDictionary(annotations, diveLogPrintingModel.TextFieldsDictionary, PdfAnnotionSplitter.IsAnnotationInDictionary);
            var imageAnnotations = PdfAnnotionSplitter.CollectAnnotationsFromDictionary(annotations, diveLogPrintingModel.ImageFieldsDictionary, PdfAnnotionSplitter.IsAnnotationInDictionary);
            // Only the first annotation accepted by the graph predicate receives the graph; any
            // others are ignored.
            var graphAnnotationRenderTarget = annotations.Where(PdfAnnotionSplitter.IsGraphAnnotationRenderTargetAvailable).FirstOrDefault();

            // Process missing graph annotation
            if (null == graphAnnotationRenderTarget)
            {
                // Without a graph target, the images and text are still drawn and the page is
                // still completed.
                UnityEngine.Debug.LogError("No graph annotation found in the template document.");
                ProcessImageAnnotations(gfx, imageAnnotations, newPage, templateDocument, imageFolder, diveLogPrintingModel, diveLogIndex, report);
                ProcessTextAnnotations(gfx, textAnnotations, newPage, templateDocument, diveLogPrintingModel, diveLogIndex, report);
                gfx.Dispose();
                completeCallback?.Invoke(report);
            }
            else
            {
                var graphField = PdfAnnotionSplitter.CreateFormFieldFromAnnotation(graphAnnotationRenderTarget, newPage, templateDocument);
                
                // Images and text are drawn inside the completion action, so they come after the
                // graph and the context stays alive until then.
                ProcessGraphAnnotation(gfx, graphField, diveLogPrintingModel, report,  () =>
                {
                    ProcessImageAnnotations(gfx, imageAnnotations, newPage, templateDocument, imageFolder, diveLogPrintingModel, diveLogIndex, report);
                    ProcessTextAnnotations(gfx, textAnnotations, newPage, templateDocument, diveLogPrintingModel, diveLogIndex, report);
                    gfx.Dispose();
                    completeCallback?.Invoke(report);
                });
            }
        }


        private static void ProcessTextAnnotations(XGraphics gfx, PdfAnnotation[] annotations, PdfPage newPage, PdfDocument templateDocument,
            DiveLogPrintingModel diveLogPrintingModel, int diveLogIndex, DiveLogPdfPrinterReport report)
        {
            // Process Text Fields
            foreach (PdfAnnotation pdfAnnotation in annotations)
            {
                // The field title doubles as the dictionary key, so a template field must be
                // titled exactly like its model key.
                FormField field = PdfAnnotionSplitter.CreateFormFieldFromAnnotation(pdfAnnotation, newPage, templateDocument);
                string key = field.Title;
                
                UpdateReportTemplateField(report, key, diveLogIndex);
                try
                {
                    // A title missing from TextFieldsDictionary makes the indexer throw; the
                    // exception is caught below, so one bad field does not stop the remaining
                    // fields.
                    AnnotationDrawFunctions.DrawTextForField(gfx, field, diveLogPrintingModel.TextFieldsDictionary[key]);
                }
                catch (Exception exception)
                {
                    UnityEngine.Debug.LogError($"AddDiveLogPrintingModelToDocument Error with {key} : {exception}");
                    report.Messages.Add(
                        $"AddDiveLogPrintingModelToDocument Error with {key} : {exception}");
                    // Only the most recent exception is kept here; every earlier one survives only
                    // in Messages.
                    report.Exception = exception;
                }

                UpdateReportPrintedFields(report, key, diveLogIndex);
            }
        }

        private static void ProcessImageAnnotations(XGraphics gfx, PdfAnnotation[] annotations, PdfPage newPage,
            PdfDocument templateDocument, string imageFolder, DiveLogPrintingModel diveLogPrintingModel, int diveLogIndex, DiveLogPdfPrinterReport report)
        {
            // Process Image Fields
            foreach (PdfAnnotation pdfAnnotation in annotations)
            {
                FormField field = PdfAnnotionSplitter.CreateFormFieldFromAnnotation(pdfAnnotation, newPage, templateDocument);
                string key = field.Title;
                try
                {
                    // A non-empty return string is treated as a message for the report rather than
                    // as a failure.
                    string message = AnnotationDrawFunctions.DrawImageForField(gfx, field, diveLogPrintingModel.ImageFieldsDictionary[key], imageFolder);
                    if (!string.IsNullOrEmpty(message))
                    {
                        report.Messages.Add(message);
                    }
                }
                catch (Exception exception)
                {
                    UnityEngine.Debug.LogError($"AddDiveLogPrintingModelToDocument Error with {key} : {exception}");
                    report.Messages.Add(
                        $"AddDiveLogPrintingModelToDocument Error with {key} : {exception}");
                    report.Exception = exception;
                }
            }
        }


        private static void ProcessGraphAnnotation(XGraphics gfx, FormField field, DiveLogPrintingModel diveLogPrintingModel, DiveLogPdfPrinterReport report, Action onGraphComplete)
        {
            try
            {
                // DrawGraphForField receives the completion action and is responsible for calling
                // it when the graph is done.
                AnnotationDrawFunctions.DrawGraphForField(gfx, field, diveLogPrintingModel, onGraphComplete);
            }
            catch (Exception exception)
            {
                UnityEngine.Debug.LogError($"AddDiveLogPrintingModelToDocument Error with {field.Title} : {exception}");
                report.Messages.Add($"Error with {field.Title} : {exception}");
                // On an exception the action still runs, so the images, text and page completion
                // are not skipped.
                onGraphComplete?.Invoke();
            }
        }

        private static void UpdateReportTemplateField(DiveLogPdfPrinterReport report, string title, int diveLogIndex)
        {
            // update report label about template status.
            // CheckReport_TemplateOnly() over all of the model, so report label updates process in first log index.
            if (diveLogIndex != 0)
                return;
            // For example, with logs at indices 0, 1 and 2, each template title is added only
            // once, during index 0.
            report.TemplateFields.Add(title);
        }

        private static void UpdateReportPrintedFields(DiveLogPdfPrinterReport report, string title, int diveLogIndex)
        {
            // update report label about printed fields. 
            // CheckReport_PrintLog() over all of the model, so report label updates process in first log index
            if (diveLogIndex != 0)
                return;
            // Like TemplateFields, this records each title once per print session instead of once
            // per page.
            report.PrintedFields.Add(title);
        }
    }
}
