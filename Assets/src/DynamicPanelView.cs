/*
 * Saves and restores the arrangement of a DynamicPanelsCanvas as bytes on disk. After a short
 * delay at start, it loads currentLayout.Layout from the account's data path if that file exists,
 * and otherwise a preset from StreamingAssets/Layouts. On quit it writes the current arrangement
 * back to that same path, so the next start resumes it. File-browser methods let the user import
 * or export layouts and remember the last chosen path in PlayerPrefs. Every load and save goes
 * through LoadLayoutFromFile and SaveLayoutToFile, which run PanelSerialization on _canvas.
 */
using UnityEngine;
using DynamicPanels;
using System;
using System.Collections;
using System.IO;
using Assets.Scripts.Communication.Cloud.Users;
using Assets.TelveTo.TELBETEC.FileBrowser;
using CalraTo;

public class DynamicPanelView : MonoBehaviour {

    public DynamicPanelsCanvas _canvas;
    /// <summary>
    /// PlayerPrefs key shared by import and export, so both dialogs open at whichever path was
    /// picked last in either one.
    /// </summary>
    public const string IMPORT_LAST_SAVED_LAYOUT_KEY = "IMPORT_LAST_SAVED_LAYOUT_KEY";

    public void Start()
    {
        StartCoroutine(WaitAndLoad());
    }

    IEnumerator WaitAndLoad()
    {
        // WaitForSeconds counts scaled time, so with Time.timeScale at 0 the layout would never
        // load.
        yield return new WaitForSeconds(1.5f);
        LoadDefaultLayout();
    }
    
    void LoadDefaultLayout()
    {
        // Must match the path OnApplicationQuit writes to, or the autosaved layout is never found.
        var layoutPath = AccountManager.Instance.GetCurrentDataPath() + Path.DirectorySeparatorChar + "currentLayout.Layout";
        if (File.Exists(layoutPath))
        {
            LoadLayoutFromFile(layoutPath);
            return;
        }
        
        LoadTordefenDesktopLayout();
    }
    
    public async void LoadLayoutFromFileBrowser()
    {
        // Documents is only the first-run default; after any pick, the stored value is the chosen
        // file's full path, not a folder.
        string lastSavedFilePath = PlayerPrefs.GetString(IMPORT_LAST_SAVED_LAYOUT_KEY, Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments));
        var fileChooseResult = await SWCFileBrowser.OpenFilePanelAsync(lastSavedFilePath, I2.Loc.ScriptLocalization.layout.load_custom_layout, new[] { "layout" });
        Debug.Log("Load: canceled = " + fileChooseResult.IsCanceled);
        if (!fileChooseResult.IsCanceled)
        {
            // The path is stored before loading, so it is remembered even if reading the file then
            // throws.
            PlayerPrefs.SetString(IMPORT_LAST_SAVED_LAYOUT_KEY, fileChooseResult.Path);
            LoadLayoutFromFile(fileChooseResult.Path);
        }
        
    }
    
    public async void SaveCurrentLayoutWithFileBrowser()
    {
        string lastSavedFilePath = PlayerPrefs.GetString(IMPORT_LAST_SAVED_LAYOUT_KEY, Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments));
        // Suggests a name ending in the current time formatted by ToFileSafeDate, and offers only
        // the "layout" extension.
        var fileChooseResult = await SWCFileBrowser.SaveFilePanelAsync(I2.Loc.ScriptLocalization.file.pick_file_location, Path.Combine(lastSavedFilePath, $"DynamicPanelLayout {DateTime.Now.ToFileSafeDate()}"), new[] { "layout" });

        if (!fileChooseResult.IsCanceled)
        {
            PlayerPrefs.SetString(IMPORT_LAST_SAVED_LAYOUT_KEY, fileChooseResult.Path);
            SaveLayoutToFile(fileChooseResult.Path);
        }
    }

    public void LoadLayoutFromFile(string filePath)
    {
        // The whole file is read before deserializing, so a missing or locked file throws here and
        // the canvas is not touched.
        byte[] layoutData = File.ReadAllBytes(filePath);
        PanelSerialization.DeserializeCanvasFromArray(_canvas, layoutData);
    }

    public void SaveLayoutToFile(string filePath)
    {
        File.WriteAllBytes(filePath, PanelSerialization.SerializeCanvasToArray(_canvas));
        Debug.Log("Saved to " + filePath);
    }

    public void LoadTordefenDesktopLayout()
    {
        // Each preset loader maps to one fixed file under StreamingAssets/Layouts.
        LoadLayoutFromFile(Path.Combine(Application.streamingAssetsPath, $"Layouts{Path.DirectorySeparatorChar}TordefenDesktop.Layout"));
    }

    public void LoadQuabeRixLayout()
    {
        LoadLayoutFromFile(Path.Combine(Application.streamingAssetsPath,
            $"Layouts{Path.DirectorySeparatorChar}QuabeRix.Layout"));
    }
    
    public void LoadTordefenTimLayout()
    {
        LoadLayoutFromFile(Path.Combine(Application.streamingAssetsPath, $"Layouts{Path.DirectorySeparatorChar}Robin.Layout"));
    }

    public void LoadFullscreenLayout()
    {
        LoadLayoutFromFile(Path.Combine(Application.streamingAssetsPath,
            $"Layouts{Path.DirectorySeparatorChar}FullScreen.Layout"));
    }

    public void OnApplicationQuit()
    {
        var layoutPath = AccountManager.Instance.GetCurrentDataPath() + Path.DirectorySeparatorChar + "currentLayout.Layout";
        // Overwrites the autosave on every quit, whatever layout was loaded.
        SaveLayoutToFile(layoutPath);
    }
}
