/*
 * User settings for one computer, stored as JSON. AutoConnect and AutoDownload default to 1, and
 * ColourSelectedIndex defaults to -1.
 */
namespace Assets.Scripts.Persistence.LocalCache.Schema
{
	public class CustomDiveComputerModel
	{
		public string CustomerComputerName;

		public int BackgroundDownloadEnabled;

		public string StartupText = "";

		public int AutoConnect = 1;

		public int AutoDownload = 1;

		public int ColourSelectedIndex = -1;

		public string ColourHTMLHex = "";
	}
}
