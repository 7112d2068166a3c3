using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Text;
using System.Text.RegularExpressions;
using CalraTo;
using UnityEngine;
using DateTimeExtensions = CalraTo.DateTimeExtensions;

namespace Assets.Scripts.Extensions
{
    public static class StringExtensions
    {
        /// <summary>
        /// Output is Base64 of a 4-byte little-endian-on-most-platforms original UTF-8 byte length
        /// followed by the gzip stream. FromCompressedString depends on this layout.
        /// </summary>
        public static string ToCompressedString(this string text)
        {
            byte[] buffer = Encoding.UTF8.GetBytes(text);
            MemoryStream ms = new MemoryStream();
            // leaveOpen is true so the MemoryStream stays readable after the gzip stream is
            // disposed. Disposing is what flushes the final gzip block, so the read must come
            // after the using.
            using (GZipStream gzip = new GZipStream(ms, CompressionMode.Compress, true))
                gzip.Write(buffer, 0, buffer.Length);

            ms.Position = 0;
            byte[] compressed = new byte[ms.Length];
            ms.Read(compressed, 0, compressed.Length);

            // Example: 100 UTF-8 bytes compressing to 40 gives a 44-byte buffer, with the length
            // 100 in bytes 0 to 3 and the gzip data from byte 4.
            byte[] gzBuffer = new byte[compressed.Length + 4];
            System.Buffer.BlockCopy(compressed, 0, gzBuffer, 4, compressed.Length);
            System.Buffer.BlockCopy(System.BitConverter.GetBytes(buffer.Length), 0, gzBuffer, 0, 4);
            return Convert.ToBase64String(gzBuffer);
        }

        /// <summary>
        /// Reverses ToCompressedString. Any failure, such as bad Base64 or a short buffer, is
        /// logged and gives an empty string instead of throwing.
        /// </summary>
        public static string FromCompressedString(this string compressedText)
        {
            try
            {
                byte[] gzBuffer = Convert.FromBase64String(compressedText);
                using (MemoryStream ms = new MemoryStream())
                {
                    // The stored prefix sizes the output buffer, so the decoded text is exactly
                    // that many bytes long.
                    int msgLength = System.BitConverter.ToInt32(gzBuffer, 0);
                    ms.Write(gzBuffer, 4, gzBuffer.Length - 4);
                    byte[] buffer = new byte[msgLength];

                    ms.Position = 0;
                    using (GZipStream gzip = new GZipStream(ms, CompressionMode.Decompress))
                    {
                        int total = 0, read;
                        while (total < buffer.Length && (read = gzip.Read(buffer, total, buffer.Length - total)) > 0)
                            total += read;
                    }

                    return Encoding.UTF8.GetString(buffer);
                }
            }
            catch (Exception ex)
            {  
                Debug.LogError($"Exception in StringExtensions.FromCompressedString() -- {ex.Message}");
                return string.Empty;
            }
        }

        public static string ToSomeFileName(this string name)
        {
            // Appends the current UTC tick count with milliseconds removed, so two calls within
            // the same second give the same name.
            return name + DateTimeExtensions.RemoveMs(DateTime.UtcNow).Ticks;
        }

        /// <summary>
        /// Will return an empty string rather than throwing exceptions if the start index
        /// is not a valid index of text, or if start + length is greater then the end of
        /// text
        /// </summary>
        /// <param name="text">the string that contains the search value</param>
        /// <param name="start">the start index of the search</param>
        /// <param name="length">the length of the search</param>
        /// <returns></returns>
        public static string SmartSubString(this string text, int start, int length)
        {
            if (string.IsNullOrEmpty(text)) return "";
            // A negative start is not caught here, and Substring will throw for it.
            if (start >= text.Length) return "";
            if (start + length > text.Length)
                length = text.Length - start;

            return length < 0 ? "" : text.Substring(start, length);
        }

        /// <summary>
        /// Replaces all characters between all instances of a start marker and end marker.
        /// The replacement also replaces the start and end markers.
        /// </summary>
        /// <example>
        /// In: "dsjflksfklsdf{name}sdfsdfs{name}dlfjldf", "{", "}" ,"abc
        /// Out: "dsjflksfklsdfabcsdfsdfsabcdlfjldf"
        /// </example>
        /// <param name="text">Text to check for end and start markers.</param>
        /// <param name="startMarker">Example: '{'</param>
        /// <param name="endMarker">Example: '}'</param>
        /// <param name="replaceWith">What to replaces the characters with.</param>
        /// <returns></returns>
        public static string ReplaceBetweenSubStrings(this string text, string startMarker, string endMarker, string replaceWith) => 
            ReplaceBetweenSubStrings(text, startMarker, endMarker, replaceWith, false);
        
        /// <summary>
        /// Replaces all characters between all instances of a start marker and end marker.
        /// </summary>
        /// <example>
        /// In: "dsjflksfklsdf{name}sdfsdfs{name}dlfjldf", "{", "}" ,"abc", inclusive=true
        /// Out: "dsjflksfklsdf{abc}sdfsdfs{abc}dlfjldf"
        /// 
        /// In: "dsjflksfklsdf{name}sdfsdfs{name}dlfjldf", "{", "}" ,"abc"
        /// Out: "dsjflksfklsdfabcsdfsdfsabcdlfjldf"
        /// </example>
        /// <param name="text">Text to check for end and start markers.</param>
        /// <param name="startMarker">Example: '{'</param>
        /// <param name="endMarker">Example: '}'</param>
        /// <param name="replaceWith">What to replaces the characters with.</param>
        /// <param name="inclusive">When true, the replacement preserves the start and end markers.</param>
        /// <returns></returns>
        public static string ReplaceBetweenSubStrings(string text, string startMarker, string endMarker, string replaceWith, bool inclusive = false)
        {
            // The markers go into the pattern without escaping, so regex metacharacters in them
            // act as pattern syntax. The lazy .*? matches up to the nearest end marker, and
            // Singleline lets a match span newlines.
            var regex = new Regex($"({startMarker})(.*?)({endMarker})", RegexOptions.Singleline);
            // $1 and $3 put the captured markers back when inclusive is true.
            return inclusive
                ? regex.Replace(text, "$1" + replaceWith + "$3")
                : regex.Replace(text, replaceWith);
        }

        /// <summary>
        /// Will return the first instance of the text between the start and end
        /// marker if one is found. On a failure to find either marker, it will return
        /// an empty string.
        /// </summary>
        /// <param name="text">the string that contains the search value</param>
        /// <param name="startMarker">the starting marker value</param>
        /// <param name="endMarker">the ending marker value</param>
        /// <returns></returns>
        public static string GetBetweenSubStrings(this string text, string startMarker, string endMarker) => 
            GetBetweenSubStrings(text, startMarker, endMarker, false);

        /// <summary>
        /// Gives only the first match, or an empty string when there is no match.
        /// </summary>
        public static string GetBetweenSubStrings(string text, string startMarker, string endMarker, bool inclusive = false)
        {
            var foundValues = GetMultipleBetweenSubStrings(text, startMarker, endMarker, inclusive);
            return foundValues.Length == 0 ? string.Empty : foundValues[0];
        }

        public static string[] GetMultipleBetweenSubStrings(this string text, string startMarker, string endMarker, bool inclusive = false)
        {
            var regex = new Regex($"({startMarker})(.*?)({endMarker})", RegexOptions.Singleline);
            var matchedValues = regex.Matches(text);
            if (matchedValues.Count <= 0)
                return Array.Empty<string>();
            
            var foundValues = new List<string>();
            foreach (Match match in matchedValues)
            {
                var foundValue = match.Value;
                if (!inclusive)
                    foundValue = foundValue.Replace(startMarker, string.Empty).Replace(endMarker, string.Empty);
                foundValues.Add(foundValue);
            }
            return foundValues.ToArray();
        }

        /// <summary>
        /// Will extract the first instance, of the text between the start and end
        /// markers if one is found. If none is found, an empty string is returned and the 
        /// text parameter will be unmodified
        /// </summary>
        /// <param name="text">the string that contains the search value</param>
        /// <param name="startMarker">the starting marker value</param>
        /// <param name="endMarker">the ending marker value</param>
        /// <param name="replaceWith">what the value between markers will be replaced with</param>
        /// <returns></returns>
        public static string ExtractBetweenSubStrings(ref string text, string startMarker, string endMarker, string replaceWith, bool inclusive = false)
        {
            var foundValue = GetBetweenSubStrings(text, startMarker, endMarker, inclusive);
            // The flags are opposite: inclusive here means the markers are kept in the found
            // value, while the text replacement keeps markers only when inclusive is false. Every
            // match is replaced, not only the first.
            text = ReplaceBetweenSubStrings(text, startMarker, endMarker, replaceWith, !inclusive);
            return foundValue;
        }

        public static int IntTryParseOrDefault(this string input, int defaultValue)
        {
            return int.TryParse(input, out int result) ? result : defaultValue;
        }

        public static string EFormat(this string input, params object[] args)
        {
            return string.Format(input, args);
        }

        public static string ToMinComparable(this string input)
        {
            // Lowercases with the current culture and removes only plain spaces, for loose
            // comparisons. Null gives an empty string.
            return string.IsNullOrEmpty(input) ? string.Empty : input.ToLower().Replace(" ", "");
        }
    }
}
