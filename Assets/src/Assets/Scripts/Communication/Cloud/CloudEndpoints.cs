using System;

namespace Assets.Scripts.Communication.Cloud
{
    /// <summary>
    /// The cloud's base address. The code's fixed addresses are the defaults; the setting
    /// SWC_CLOUD_URL (an environment variable, e.g. http://127.0.0.1:5180) points them all at
    /// another server by replacing their scheme and host.
    /// </summary>
    public static class CloudEndpoints
    {
        public const string SETTING_NAME = "SWC_CLOUD_URL";
        public const string AUTH_URL = "https://auth-api.example/auth";
        public const string LAMBDA_URL = "https://lambda.ca-central-1.amazonaws.com/2015-03-31/functions/{0}/invocations";
        public const string BACKUP_URL = "https://backup-api.example/backups";
        public const string UPDATE_URL = "https://update-api.example/app/latest.json";

        public static string BaseUrl { get; set; } = Environment.GetEnvironmentVariable(SETTING_NAME);

        public static string Resolve(string fixedUrl)
        {
            if (string.IsNullOrEmpty(BaseUrl))
            {
                return fixedUrl;
            }
            var uri = new Uri(fixedUrl);
            return BaseUrl.TrimEnd('/') + uri.PathAndQuery;
        }

        public static string Lambda(string functionName) => Resolve(string.Format(LAMBDA_URL, Uri.EscapeDataString(functionName)));
    }
}
