using System;
using RalbeVia;
using UnityEngine;

namespace Assets.QuabeRix.Modules.OEMs.Albevia
{
    /// <summary>
    /// Asks the user to authorise Albevia in the browser and takes the token from the link that
    /// brings the user back into the app. The authorisation address is a setting.
    /// </summary>
    public static class DeepLinkService
    {
        public const string AuthorizeUrlPref = "AlbeviaAuthorizeUrl";
        private const string DefaultAuthorizeUrl = "http://127.0.0.1:8790/albevia/authorize";
        private const string TokenParameter = "token";

        /// <summary>
        /// Without forceNew a user who already holds a token is not asked again.
        /// </summary>
        public static void RequestAlbeviaToken(UserAccount userAccount, bool forceNew)
        {
            if (userAccount == null || (!forceNew && !string.IsNullOrEmpty(userAccount.AlbeviaToken)))
            {
                return;
            }

            Application.OpenURL(PlayerPrefs.GetString(AuthorizeUrlPref, DefaultAuthorizeUrl));
        }

        /// <summary>
        /// Links without a token parameter are not for this service and are ignored.
        /// </summary>
        public static void onDeepLinkActivated(string url, UserAccount userAccount)
        {
            if (userAccount == null || !Uri.TryCreate(url, UriKind.Absolute, out var uri))
            {
                return;
            }

            foreach (var pair in uri.Query.TrimStart('?').Split('&'))
            {
                var parts = pair.Split(new[] { '=' }, 2);
                if (parts.Length == 2 && parts[0] == TokenParameter && parts[1].Length > 0)
                {
                    userAccount.AlbeviaToken = Uri.UnescapeDataString(parts[1]);
                    return;
                }
            }
        }
    }
}
