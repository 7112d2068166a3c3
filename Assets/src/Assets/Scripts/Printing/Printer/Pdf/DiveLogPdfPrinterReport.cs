/*
 * Collects the outcome of printing one dive log to PDF, including page counts, field names,
 * messages and any exception, and serializes a summary to indented JSON.
 */
using Assets.Scripts.Printing.Model;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace Assets.Scripts.Printing.Printer.Pdf
{
    public class DiveLogPdfPrinterReport
    {
        public string DiveId;
        public string Name;
        public int templatePages;
        public int printedPages;
        public List<string> TemplateFields = new List<string>();
        public List<string> PrintedFields = new List<string>();
        public List<string> Messages = new List<string>();
        public Exception Exception;

        public string ToFileReportJson()
        {
            // Reflects over the public fields of DiveLogPrintingModelFactory whose names start
            // with FIELD_ and reads each with a null target, so they must be static; their values
            // form the set of known field IDs.
            var diveLogPrintingModelFieldIDs = typeof(DiveLogPrintingModelFactory).GetFields().Where(f => f.Name.StartsWith("FIELD_")).Select(f => f.GetValue(null)).ToList();
            var unprintedFields = new List<string>();
            foreach (var field in diveLogPrintingModelFieldIDs)
            {
                // A field ID counts as unprinted when its string value is absent from
                // PrintedFields; the comparison is exact and case-sensitive.
                if (!PrintedFields.Contains(field.ToString()))
                {
                    unprintedFields.Add(field.ToString());
                }
            }

            // The anonymous object's property names become the JSON keys; TemplateFields is not
            // included.
            var report = new
            {
                DiveId,
                Name,
                templatePages,
                printedPages,
                Exception,
                unprintedFields,
                Messages
            };
            return JsonConvert.SerializeObject(report, Formatting.Indented);
        }
    }
}
