/*
 * Static file helpers for loading text assets from Resources, opening an image file panel, writing
 * bytes after creating a folder, and unpacking a zip archive into one flat folder. The only shared
 * state is the replaceable GetLocalizationForFileOpen, whose value is passed to the file panel.
 */
using System;
using System.IO;
using Assets.TelveTo.TELBETEC.FileBrowser;
using ICSharpCode.SharpZipLib.Core;
using ICSharpCode.SharpZipLib.Zip;
using UnityEngine;
using Assets.Scripts.UI;

namespace CalraTo
{
	public static class FileUtil
	{
		public static Func<string> GetLocalizationForFileOpen = () => string.Empty;

		public static bool LoadStringResource(string assetPath, out string data)
		{
			data = null;
			// Resources.Load takes paths without an extension, so it is stripped first. On a miss,
			// data stays null and an error is logged.
			TextAsset textAsset = Resources.Load<TextAsset>(RemoveExtension(assetPath));
			if (textAsset != null)
			{
				data = textAsset.text;
				return true;
			}
			Debug.LogError("Failed to load resource " + assetPath);
			return false;
		}

		public static string RemoveExtension(string path)
		{
			string extension = Path.GetExtension(path);
			if (!string.IsNullOrEmpty(extension))
			{
				// Replace removes every occurrence of the extension text, not only the suffix:
				// "Intro.json" gives "Intro", but "a.txtb.txt" gives "ab".
				path = path.Replace(extension, "");
			}
			return path;
		}

		public static void RequestFileBrowserPathImage(Action<string> pathCallback)
		{
			SWCFileBrowser.OpenFilePanel(Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments), GetLocalizationForFileOpen(), new string[3] { "png", "jpg", "jpeg" }, delegate(FileChooseResult result)
			{
				// A cancelled panel invokes nothing, so the caller gets no callback at all.
				if (!result.IsCanceled)
				{
					pathCallback(result.Path);
				}
			});
		}

		public static void WriteDataToNewDirectory(string directoryPath, string savePath, byte[] bytes)
		{
			// CreateDirectory does nothing if the folder exists; savePath is used as given and is
			// not derived from directoryPath.
			Directory.CreateDirectory(directoryPath);
			File.WriteAllBytes(savePath, bytes);
		}

		/// <summary>
		/// Returns false when the source is missing, cannot be opened, fails TestArchive, or any
		/// extraction step throws.
		/// </summary>
		public static bool DecompressZipFile(string targetFilePath, string sourceFilePath)
		{
			if (!File.Exists(sourceFilePath))
			{
				return false;
			}
			FileStream fileStream = null;
			try
			{
				fileStream = new FileStream(sourceFilePath, FileMode.Open);
			}
			catch
			{
				Debug.Log("GameData file open exception: " + sourceFilePath);
			}
			if (fileStream != null)
			{
				try
				{
					ZipFile zipFile = new ZipFile(fileStream);
					if (!zipFile.TestArchive(testData: true))
					{
						Debug.Log("Zip file failed integrity check!");
						zipFile.IsStreamOwner = false;
						zipFile.Close();
						fileStream.Close();
						return false;
					}
					foreach (ZipEntry item in zipFile)
					{
						if (item.IsFile)
						{
							string name = item.Name;
							// Skips every entry whose name contains DS_Store.
							if (!name.Contains("DS_Store"))
							{
								Debug.Log("Unpacking zip file entry: " + name);
								byte[] buffer = new byte[4096];
								Stream inputStream = zipFile.GetInputStream(item);
								// Path.GetFileName flattens the archive, so entries with the same
								// name in different folders overwrite each other. targetFilePath
								// must already exist, since File.Create does not create folders.
								using (FileStream entryFileStream = File.Create(Path.Combine(targetFilePath, Path.GetFileName(name))))
								{
									StreamUtils.Copy(inputStream, entryFileStream, buffer);
								}
							}
						}
					}
					// Clearing IsStreamOwner stops the zip from closing fileStream, which is then
					// closed explicitly.
					zipFile.IsStreamOwner = false;
					zipFile.Close();
					fileStream.Close();
					return true;
				}
				catch
				{
					Debug.Log("Zip file error!");
				}
			}
			return false;
		}
	}
}
