// Replacement for the AppSync client library (Sre.AppSyncLite): AWS Signature Version 4 request signing.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using System.Text;

namespace Sre.AppSyncLite
{
    /// <summary>
    /// AWS Signature Version 4: returns the given headers with X-Amz-Date and Authorization added
    /// (and host, when asked), signed for the method, url and exact payload.
    /// </summary>
    public static class IAMV4Signer
    {
        public const string REGION = "ca-central-1";

        public static Dictionary<string, string> ComputeYourWantedAuthorizationHeaders(Dictionary<string, string> headers, string accessKey, string secretKey, string method, string url, string payload, Dictionary<string, string> queryParameters = null, bool includeHostHeader = false)
        {
            var uri = new Uri(url);
            var service = uri.AbsolutePath.EndsWith("/graphql") || uri.AbsolutePath.EndsWith("/connect") ? "appsync" : "lambda";
            var now = DateTime.UtcNow;
            var amzDate = now.ToString("yyyyMMddTHHmmssZ", System.Globalization.CultureInfo.InvariantCulture);
            var dateStamp = now.ToString("yyyyMMdd", System.Globalization.CultureInfo.InvariantCulture);

            var result = new Dictionary<string, string>(headers ?? new Dictionary<string, string>());
            result["X-Amz-Date"] = amzDate;
            var signed = new SortedDictionary<string, string>(StringComparer.Ordinal);
            foreach (var header in result)
            {
                signed[header.Key.ToLowerInvariant()] = header.Value?.Trim() ?? string.Empty;
            }
            signed["host"] = uri.IsDefaultPort ? uri.Host : uri.Host + ":" + uri.Port;

            var query = queryParameters == null ? string.Empty : string.Join("&", queryParameters.OrderBy(p => p.Key, StringComparer.Ordinal)
                .Select(p => Uri.EscapeDataString(p.Key) + "=" + Uri.EscapeDataString(p.Value ?? string.Empty)));
            var canonicalHeaders = string.Concat(signed.Select(h => h.Key + ":" + h.Value + "\n"));
            var signedHeaders = string.Join(";", signed.Keys);
            var canonicalRequest = $"{method}\n{uri.AbsolutePath}\n{query}\n{canonicalHeaders}\n{signedHeaders}\n{Hex(Sha256(payload ?? string.Empty))}";
            var scope = $"{dateStamp}/{REGION}/{service}/aws4_request";
            var stringToSign = $"AWS4-HMAC-SHA256\n{amzDate}\n{scope}\n{Hex(Sha256(canonicalRequest))}";

            var key = Hmac(Encoding.UTF8.GetBytes("AWS4" + secretKey), dateStamp);
            key = Hmac(key, REGION);
            key = Hmac(key, service);
            key = Hmac(key, "aws4_request");
            var signature = Hex(Hmac(key, stringToSign));

            result["Authorization"] = $"AWS4-HMAC-SHA256 Credential={accessKey}/{scope}, SignedHeaders={signedHeaders}, Signature={signature}";
            if (includeHostHeader)
            {
                result["host"] = signed["host"];
            }
            return result;
        }

        private static byte[] Sha256(string text) => SHA256.HashData(Encoding.UTF8.GetBytes(text));

        private static byte[] Hmac(byte[] key, string text) => HMACSHA256.HashData(key, Encoding.UTF8.GetBytes(text));

        private static string Hex(byte[] bytes) => Convert.ToHexString(bytes).ToLowerInvariant();
    }
}
