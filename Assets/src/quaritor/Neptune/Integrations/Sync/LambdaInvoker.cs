/*
 * Calls an AWS Lambda function's invocations endpoint over HTTPS with a hand-built Signature
 * Version 4 Authorization header. The two public methods build the same canonical request, string
 * to sign, derived key and header. The blocking one only logs the response, while the async one
 * returns the response body or the error body. The private helpers supply hex SHA-256 hashing,
 * HMAC-SHA256, the chained key derivation and lowercase hex encoding.
 */
using System;
using System.IO;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Globalization;
using System.Threading.Tasks;
using UnityEngine;

namespace quaritor.Neptune.Integrations.Sync
{
    public class LambdaInvoker
    {
        /// <summary>
        /// This blocks the calling thread. A WebException is logged and not thrown, and other
        /// exceptions propagate to the caller.
        /// </summary>
        public static void InvokeLambdaFunction(
            string accessKeyId,
            string secretAccessKey,
            string sessionToken,
            string region,
            string functionName,
            string payload)
        {
            string service = "lambda";
            // The same host string is used in the URL and in the signed host header, so the two
            // match; region "us-east-1" gives lambda.us-east-1.amazonaws.com.
            string host = $"lambda.{region}.amazonaws.com";

            HttpWebRequest request = (HttpWebRequest)WebRequest.Create($"https://{host}/2015-03-31/functions/{functionName}/invocations");
            request.Method = "POST";
            request.ContentType = "application/json";

            // A single UTC reading feeds both the X-Amz-Date header and the credential scope date,
            // so they cannot disagree across midnight.
            DateTime utcNow = DateTime.UtcNow;
            // InvariantCulture keeps the digits and separators free of the device locale, which
            // would otherwise change the signed timestamp.
            string amzDate = utcNow.ToString("yyyyMMddTHHmmssZ", CultureInfo.InvariantCulture);
            string dateStamp = utcNow.ToString("yyyyMMdd", CultureInfo.InvariantCulture);

            request.Headers["X-Amz-Date"] = amzDate;
            // Temporary credentials need the token sent as a header, and it must also be signed
            // below.
            if (!string.IsNullOrEmpty(sessionToken))
            {
                request.Headers["X-Amz-Security-Token"] = sessionToken;
            }

            string canonicalUri = $"/2015-03-31/functions/{functionName}/invocations";
            // The invoke URL has no query string, so this field is an empty line in the canonical
            // request.
            string canonicalQueryString = "";
            // Canonical headers are lowercase, sorted by name and each ends with a newline.
            // x-amz-security-token sorts after x-amz-date, so appending it keeps the order.
            string canonicalHeaders = $"content-type:{request.ContentType}\nhost:{host}\nx-amz-date:{amzDate}\n";

            if (!string.IsNullOrEmpty(sessionToken))
            {
                canonicalHeaders += $"x-amz-security-token:{sessionToken}\n";
            }

            // The signed header list must name exactly the canonical headers, in the same order
            // and joined by semicolons.
            string signedHeaders = "content-type;host;x-amz-date";
            if (!string.IsNullOrEmpty(sessionToken))
            {
                signedHeaders += ";x-amz-security-token";
            }

            // The hash covers the UTF-8 payload bytes. StreamWriter also writes UTF-8 without a
            // byte order mark, so the body sent matches the hash.
            string payloadHash = Hash(payload);

            // canonicalHeaders already ends with a newline, so the extra newline here produces the
            // blank line the canonical format requires before the signed header list.
            string canonicalRequest = $"{request.Method}\n{canonicalUri}\n{canonicalQueryString}\n{canonicalHeaders}\n{signedHeaders}\n{payloadHash}";
            string algorithm = "AWS4-HMAC-SHA256";
            string credentialScope = $"{dateStamp}/{region}/{service}/aws4_request";
            // The string to sign is the algorithm, the timestamp, the scope and the hash of the
            // canonical request, in that order.
            string stringToSign = $"{algorithm}\n{amzDate}\n{credentialScope}\n{Hash(canonicalRequest)}";

            byte[] signingKey = GetSignatureKey(secretAccessKey, dateStamp, region, service);
            string signature = ToHexString(HmacSHA256(stringToSign, signingKey));

            // The credential part is the access key id plus the same scope used in the string to
            // sign.
            string authorizationHeader = $"{algorithm} Credential={accessKeyId}/{credentialScope}, SignedHeaders={signedHeaders}, Signature={signature}";
            request.Headers["Authorization"] = authorizationHeader;

            // The body is written before GetResponse is called. Disposing the writer closes the
            // request stream, which has to happen before the response can be read.
            if (!string.IsNullOrEmpty(payload))
            {
                using (StreamWriter streamWriter = new StreamWriter(request.GetRequestStream()))
                {
                    streamWriter.Write(payload);
                }
            }

            try
            {
                using (HttpWebResponse response = (HttpWebResponse)request.GetResponse())
                {
                    Debug.Log("Status Code: " + response.StatusCode);
                    using (var streamReader = new StreamReader(response.GetResponseStream()))
                    {
                        string result = streamReader.ReadToEnd();
                        Debug.Log("Response Body:");
                        Debug.Log(result);
                    }
                }
            }
            catch (WebException ex)
            {
                Debug.Log("Error: " + ex.Message);
                // Response is null when no HTTP reply arrived, such as on a connection failure.
                // For HTTP error statuses it holds the service's error body.
                if (ex.Response != null)
                {
                    using (var streamReader = new StreamReader(ex.Response.GetResponseStream()))
                    {
                        string errorResult = streamReader.ReadToEnd();
                        Debug.Log("Error Response:");
                        Debug.Log(errorResult);
                    }
                }
            }
        }

        /// <summary>
        /// Signs the request exactly like the blocking method. It returns the response body on
        /// success, the error body on an HTTP error, and an empty string when the WebException
        /// carries no response.
        /// </summary>
        public static async Task<string> InvokeLambdaFunctionAsync(
            string accessKeyId,
            string secretAccessKey,
            string sessionToken,
            string region,
            string functionName,
            string payload)
        {
            string retVal = "";

            string service = "lambda";
            string host = $"lambda.{region}.amazonaws.com";
            string functionUrl = $"https://{host}/2015-03-31/functions/{functionName}/invocations";

            HttpWebRequest request = (HttpWebRequest)WebRequest.Create(functionUrl);
            request.Method = "POST";
            request.ContentType = "application/json";

            DateTime utcNow = DateTime.UtcNow;
            string amzDate = utcNow.ToString("yyyyMMddTHHmmssZ", CultureInfo.InvariantCulture);
            string dateStamp = utcNow.ToString("yyyyMMdd", CultureInfo.InvariantCulture);

            request.Headers["X-Amz-Date"] = amzDate;
            if (!string.IsNullOrEmpty(sessionToken))
            {
                request.Headers["X-Amz-Security-Token"] = sessionToken;
            }

            string canonicalUri = $"/2015-03-31/functions/{functionName}/invocations";
            string canonicalQueryString = "";
            string canonicalHeaders = $"content-type:{request.ContentType}\nhost:{host}\nx-amz-date:{amzDate}\n";

            if (!string.IsNullOrEmpty(sessionToken))
            {
                canonicalHeaders += $"x-amz-security-token:{sessionToken}\n";
            }

            string signedHeaders = "content-type;host;x-amz-date";
            if (!string.IsNullOrEmpty(sessionToken))
            {
                signedHeaders += ";x-amz-security-token";
            }

            string payloadHash = Hash(payload);

            string canonicalRequest = $"{request.Method}\n{canonicalUri}\n{canonicalQueryString}\n{canonicalHeaders}\n{signedHeaders}\n{payloadHash}";
            string algorithm = "AWS4-HMAC-SHA256";
            string credentialScope = $"{dateStamp}/{region}/{service}/aws4_request";
            string stringToSign = $"{algorithm}\n{amzDate}\n{credentialScope}\n{Hash(canonicalRequest)}";

            byte[] signingKey = GetSignatureKey(secretAccessKey, dateStamp, region, service);
            string signature = ToHexString(HmacSHA256(stringToSign, signingKey));

            string authorizationHeader = $"{algorithm} Credential={accessKeyId}/{credentialScope}, SignedHeaders={signedHeaders}, Signature={signature}";
            request.Headers["Authorization"] = authorizationHeader;

            if (!string.IsNullOrEmpty(payload))
            {
                // The request stream is fetched and written asynchronously, and both usings close
                // it before the response is requested.
                using (Stream requestStream = await request.GetRequestStreamAsync())
                using (StreamWriter streamWriter = new StreamWriter(requestStream))
                {
                    await streamWriter.WriteAsync(payload);
                }
            }

            try
            {
                // GetResponseAsync throws a WebException for non-success statuses, so error bodies
                // are read in the catch block.
                WebResponse httpResponse = await request.GetResponseAsync();
                using (HttpWebResponse response = (HttpWebResponse)httpResponse)
                {
                    using (var streamReader = new StreamReader(response.GetResponseStream()))
                    {
                        string result = await streamReader.ReadToEndAsync();
                        Debug.Log($"Response Body: {result}");
                        retVal = result;
                    }
                }
            }
            catch (WebException ex)
            {
                Debug.Log("Error: " + ex.Message);
                if (ex.Response != null)
                {
                    using (var streamReader = new StreamReader(ex.Response.GetResponseStream()))
                    {
                        string errorResult = await streamReader.ReadToEndAsync();
                        Debug.Log("Error Response:");
                        Debug.Log(errorResult);
                        retVal = errorResult;
                    }
                }
            }

            return retVal;
        }

        /// <summary>
        /// Returns the SHA-256 digest as 64 lowercase hex characters, the form used for both the
        /// payload hash and the canonical request hash.
        /// </summary>
        private static string Hash(string data)
        {
            using (SHA256 sha256 = SHA256.Create())
            {
                return ToHexString(sha256.ComputeHash(Encoding.UTF8.GetBytes(data)));
            }
        }

        private static byte[] HmacSHA256(string data, byte[] key)
        {
            using (HMACSHA256 hmac = new HMACSHA256(key))
            {
                return hmac.ComputeHash(Encoding.UTF8.GetBytes(data));
            }
        }

        /// <summary>
        /// Each HMAC result becomes the key for the next step: the secret prefixed with "AWS4"
        /// signs the date, then the region, the service and finally "aws4_request".
        /// </summary>
        private static byte[] GetSignatureKey(string secretKey, string dateStamp, string regionName, string serviceName)
        {
            byte[] kDate = HmacSHA256(dateStamp, Encoding.UTF8.GetBytes("AWS4" + secretKey));
            byte[] kRegion = HmacSHA256(regionName, kDate);
            byte[] kService = HmacSHA256(serviceName, kRegion);
            byte[] kSigning = HmacSHA256("aws4_request", kService);
            return kSigning;
        }

        /// <summary>
        /// "x2" gives two lowercase hex digits per byte, so byte 10 becomes "0a", the casing the
        /// signature format expects.
        /// </summary>
        private static string ToHexString(byte[] bytes)
        {
            StringBuilder sb = new StringBuilder();
            foreach (byte b in bytes)
            {
                sb.Append(b.ToString("x2"));
            }
            return sb.ToString();
        }
    }
}
