// Stand-in for the NativeShare asset's internals (namespace NativeShareNamespace): the folder that stands for the share sheet.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using UnityEngine;

namespace NativeShareNamespace
{
    internal static class ShareFolder
    {
        /// <summary>Makes Shared/&lt;time&gt;/ under the data folder with share.txt (title, subject, files) and a copy of each file; returns share.txt's path.</summary>
        internal static string Write(string title, string subject, List<string> files)
        {
            var folder = Path.Combine(Application.persistentDataPath, "Shared", DateTime.Now.ToString("yyyyMMdd-HHmmss-fff"));
            Directory.CreateDirectory(folder);
            var summary = new StringBuilder();
            summary.AppendLine("Title: " + title).AppendLine("Subject: " + subject);
            foreach (var file in files)
            {
                summary.AppendLine("File: " + file);
                if (File.Exists(file))
                    File.Copy(file, Path.Combine(folder, Path.GetFileName(file)), true);
            }
            var path = Path.Combine(folder, "share.txt");
            File.WriteAllText(path, summary.ToString());
            return path;
        }
    }
}
