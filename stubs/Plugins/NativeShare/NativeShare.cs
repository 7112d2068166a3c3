// Stand-in for the NativeShare asset: Share writes what would be shared (texts and copies of the files) to a folder in the data folder and logs its path.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using UnityEngine;

public class NativeShare
{
    private readonly List<string> _files = new List<string>();
    private string _subject = "";
    private string _title = "";

    public NativeShare AddFile(string filePath, string mime = null)
    {
        if (!string.IsNullOrEmpty(filePath)) _files.Add(filePath);
        return this;
    }

    public NativeShare SetSubject(string subject)
    {
        _subject = subject ?? "";
        return this;
    }

    public NativeShare SetTitle(string title)
    {
        _title = title ?? "";
        return this;
    }

    /// <summary>Makes Shared/&lt;time&gt;/ under the data folder with share.txt (title, subject, files) and a copy of each file.</summary>
    public void Share()
    {
        var folder = Path.Combine(Application.persistentDataPath, "Shared", DateTime.Now.ToString("yyyyMMdd-HHmmss-fff"));
        Directory.CreateDirectory(folder);
        var summary = new StringBuilder();
        summary.AppendLine("Title: " + _title).AppendLine("Subject: " + _subject);
        foreach (var file in _files)
        {
            summary.AppendLine("File: " + file);
            if (File.Exists(file))
                File.Copy(file, Path.Combine(folder, Path.GetFileName(file)), true);
        }
        var path = Path.Combine(folder, "share.txt");
        File.WriteAllText(path, summary.ToString());
        Debug.Log("NativeShare: shared content written to " + path);
    }
}
