/*
 * Collects the results of a database fixup run: a first and a final integrity-check result,
 * free-form messages, and detail lines about duplicate metadata. ToString renders them as a
 * plain-text report with one headed section for each. The run counts as healthy only when the
 * final check text is exactly "ok".
 */
using System.Collections.Generic;
using System.Text;
using System;
using System.Linq;

namespace Assets.Scripts.Persistence.LocalCache
{
    public class FixupReport
    {
        /// <summary>
        /// The comparison is exact and case-sensitive, so a null or multi-line check result makes
        /// this false; the first check is never consulted.
        /// </summary>
        public bool IsDBOk => FinalIntegrityCheck == "ok";

        public string FirstIntegrityCheck { get; set; }

        public string FinalIntegrityCheck { get; set; }

        public List<string> Messages = new List<string>();

        public List<string> DuplicateSyncV3MetadataDiveDetail = new List<string>();


        public override string ToString()
        {
            StringBuilder stringBuilder = new StringBuilder();
            // Stamps the local time of rendering, not of the checks, so two renders of one report
            // differ.
            stringBuilder.AppendLine($"Fixup Report {DateTime.Now}");
            stringBuilder.AppendLine("============");
            stringBuilder.AppendLine();
            stringBuilder.AppendLine("First Integrity Check");
            stringBuilder.AppendLine("---------------------");
            stringBuilder.AppendLine(FirstIntegrityCheck);
            stringBuilder.AppendLine();
            stringBuilder.AppendLine("Final Integrity Check");
            stringBuilder.AppendLine("---------------------");
            stringBuilder.AppendLine(FinalIntegrityCheck);
            stringBuilder.AppendLine();
            stringBuilder.AppendLine("Messages");
            stringBuilder.AppendLine("--------");
            // An empty list yields only a blank line under the heading.
            stringBuilder.AppendLine(string.Join(Environment.NewLine, Messages));
            stringBuilder.AppendLine();
            stringBuilder.AppendLine("DuplicateSyncV3MetadataDiveDetail");
            stringBuilder.AppendLine("---------------------------------");
            stringBuilder.AppendLine(string.Join(Environment.NewLine, DuplicateSyncV3MetadataDiveDetail));
            stringBuilder.AppendLine();
            return stringBuilder.ToString();
        }
    }
}
