// Stand-in for the NativeShare asset: Share writes what would be shared (texts and copies of the files) to a folder in the data folder and logs its path.
using System.Collections.Generic;
using NativeShareNamespace;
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

    /// <summary>Writes what would be shared to a new folder in the data folder and logs where.</summary>
    public void Share()
    {
        var path = ShareFolder.Write(_title, _subject, _files);
        Debug.Log("NativeShare: shared content written to " + path);
    }
}
