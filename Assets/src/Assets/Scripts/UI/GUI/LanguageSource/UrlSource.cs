/*
 * Holds compile-time URL and address constants for site pages, download hosts and support. Many
 * page links are formed by appending a path to the site base constant, which ends in a slash, so
 * each appended path starts without one. Two of the strings are composite format strings, so they
 * are meant to be filled through string.Format rather than used as they stand.
 */
namespace Assets.Scripts.UI.GUI.LanguageSource
{
    public class UrlSource
    {
        public const string AWSUrl = "https://cdn.vendor.example/";
        public const string DownloadsDirectAWS = "https://s3.ca-central-1.amazonaws.com/downloads.vendor.example/";
        public const string DownloadsCloudFront = "https://cdn.vendor.example/";
        public const string DownloadsTordefen = "https://downloads.vendor.example/";
        public const string Tordefen = "https://www.vendor.example/";
        public const string TordefenPages = Tordefen+"pages/";

        /// <summary>
        /// Filling {0} with a version number yields the release-notes address for that version.
        /// </summary>
        public const string ReleaseNotesLinkVersion = "https://downloads.vendor.example/swc_release_notes/index.html?version={0}";
        public const string SWAlbeviaConditions = "https://vendor.example/pages/avelomodedatapage";
        public const string SupportEmail = "info@vendor.example";
        /// <summary>
        /// {0} is the mail address and {1} the visible text; UrlGetter builds the same tag inline
        /// with both set to the support address.
        /// </summary>
        public const string HTMLMailFormat = "<mail=\"{0}\">{1}</mail>";
        
        public const string SupportPage = "https://vendor.example/pages/support";
        public const string PDFCustomEditorLink = Tordefen+"pages/cloud-pdf/";
        
        public const string PrivacyPolicy = Tordefen + "pages/privacy-policy/";
        public const string TermsOfService = Tordefen + "pages/terms-service-tordefen-cloud/";
        public const string FAQ = "https://vendor.example/pages/tordefen-cloud";
        public const string Community = "https://vendor.example/blogs/community";
        public const string ContactUs = Tordefen + "pages/contact/";
        public const string QuickStartGuide = Tordefen + "pages/cloud-quickstart-guide/";
    }
}
