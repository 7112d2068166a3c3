/*
 * Holds the version, description, installer address and release-notes address of an available app
 * update.
 */
using System;

namespace QuabeRix.App.CloudUpdate
{
    public class CloudAppUpdateInformation
    {
        public Version Version { get; set; }
        public String Description { get; set; }
        public Uri InstallerPath { get; set; }
        public Uri ReleaseNotesURI { get; set; }

        public override string ToString()
        {
            // Throws NullReferenceException if either Uri is null, and prints only each Uri's
            // path, without scheme, host or query.
            return "[Version: " + Version + "]\n" +
                "[Description: " + Description + "]\n" + 
                "[InstallerPath: " + InstallerPath.AbsolutePath + "]\n" + 
                "[ReleaseNotesURI: " + ReleaseNotesURI.AbsolutePath + "]";
        }
    }
}
