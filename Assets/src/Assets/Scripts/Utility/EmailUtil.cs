/*
 * Opens support and general emails through mailto links and gathers device details to include in
 * them. OpenEmailSupport and SendExceptionEmail append the system properties as JSON and a
 * localized footer, then call SendEmail. SendEmail builds the link in ComposeUrl and hands it to
 * Application.OpenURL. Emails with an attachment end in SendEmailWithFile, which shows an alert
 * instead of sending. The class also turns an email address into a title-cased display name.
 */
using I2.Loc;
using MaterialUI;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Text.RegularExpressions;
using Newtonsoft.Json;
using CalraTo;
using UnityEngine;
using UnityEngine.Networking;

namespace Assets.Scripts.Utility
{
    public class EmailUtil
    {
        /// <summary>
        /// The address is used unescaped, while subject and body are percent-encoded. Line breaks
        /// in the body are normalized before escaping, because once escaped they become %0D or %0A
        /// and ConvertNewLines would no longer see them.
        /// </summary>
        public static string ComposeUrl(string toAddress, string subject, string body)
        {
            string mailTo = toAddress;
            subject = MyEscapeUrl(subject);
            // convert any new lines in the body
            body = ConvertNewLines(body);
            // escape the body
            body = MyEscapeUrl(body);       // use custom escape method instead of the Unity (uri) one

            // return the email URL
            return "mailto:" + mailTo + "?subject=" + subject + "&body=" + body;
        }

        public static void SendEmail(string toAddress, string subject, string body)
        {
            Application.OpenURL(ComposeUrl(toAddress, subject, body));
        }

        /// <summary>
        /// Passes a fixed support recipient and subject to SendEmailWithFile, so the result is the
        /// alert shown there.
        /// </summary>
        public static void OpenEmailSupportWithFile(string filePath, string body)
        {
            var recipient = "info@divesupport.example";
            var subject = "Tordefen Support";

            // Use the specialized method for email with attachment
            SendEmailWithFile(recipient, subject, body, filePath);
        }


        public static void OpenEmailSupport(string body)
        {
            // The final body has three sections separated by blank lines: the caller's text, the
            // system properties JSON, and the localized footer.
            var systemInfo = GetSystemInfoPropertiesJson();
            body += $"\n\n\nSystem Properties\n{systemInfo}";
            body += $"\n\n\n{ScriptLocalization.support.email_support_footer}\n";

            SendEmail("info@divesupport.example", $"Tordefen Support", body);
        }

        /// <summary>
        /// Turns CRLF and lone CR into LF first, so a CRLF pair is not doubled, then turns every LF
        /// into the platform newline. For example, a\r\nb\rc becomes a, b and c on three lines.
        /// </summary>
        private static string ConvertNewLines(string text)
        {
            text = text.Replace("\r\n", "\n");
            text = text.Replace("\r", "\n");
            text = text.Replace("\n", Environment.NewLine);
            return text;
        }

        public static string MyEscapeUrl(string url)
        {
            // Use UnityWebRequest's custom escaping to ensure proper url encoding, but use the correct  replacment for spaces (NOT '+')
            return UnityWebRequest.EscapeURL(url).Replace("+", "%20");
        }

        public static string GetContactUsAdditionaInformation()
        {
            var info = new Dictionary<string, object>() {
                { "Device Model", SystemInfo.deviceModel },
                { "Operating System", SystemInfo.operatingSystem },
                { "OS Version", Environment.OSVersion.VersionString },
                { "Tordefen Software Version", Application.version },
                { "Tordefen DeviceId", Settings.DeviceUniqueIdentifier }
            }.ToList();
            // Each entry becomes a Key-Value line, such as Device Model-<model>, and the lines are
            // joined by the platform newline.
            return string.Join(Environment.NewLine, info.Select(x => $"{x.Key}-{x.Value}").ToArray());
        }

        public static string GetSystemInfoPropertiesJson()
        {
            // Create a dictionary to hold the system info properties
            var systemInfoDict = new Dictionary<string, string>();

            // Use reflection to get all properties of the SystemInfo class
            var systemInfo = new SystemInfo();
            // GetProperties without flags returns public instance and static properties, so the
            // static SystemInfo properties are read even though an instance is used.
            var properties = systemInfo.GetType().GetProperties();

            foreach (var property in properties)
            {
                var val = property.GetValue(systemInfo);
                // Each value is turned into JSON text on its own, so string values keep their
                // quotes and end up nested as strings in the final JSON.
                systemInfoDict[property.Name] = val.ToJson(false);
            }

            // Add the operating system version information manually
            systemInfoDict["operatingSystemVersion"] = System.Environment.OSVersion.VersionString;
            // These entries are added before the filters below, and they survive only because
            // their keys contain none of the filtered substrings.
            systemInfoDict["Tordefen Software Version"] = Application.version;
            systemInfoDict["Tordefen DeviceId"] = Settings.DeviceUniqueIdentifier;

            // Remove certain properties to maintain consistency with prior logic
            systemInfoDict.Remove("deviceUniqueIdentifier");
            systemInfoDict.Remove("deviceName");

            var result = systemInfoDict.ToList();
            // Filters match any part of a key and are case-sensitive, so short ones such as max,
            // min or has also drop every other key that contains them.
            result.RemoveAll(x => x.Key.Contains("processorFrequency"));
            result.RemoveAll(x => x.Key.Contains("constantBufferOffsetAlignment"));
            result.RemoveAll(x => x.Key.Contains("support"));
            result.RemoveAll(x => x.Key.Contains("Support"));
            result.RemoveAll(x => x.Key.Contains("battery"));
            result.RemoveAll(x => x.Key.Contains("max"));
            result.RemoveAll(x => x.Key.Contains("min"));
            result.RemoveAll(x => x.Key.Contains("has"));
            result.RemoveAll(x => x.Key.Contains("uses"));
            result.RemoveAll(x => x.Key.Contains("renderingThreadingMode"));
            result.RemoveAll(x => x.Key.Contains("graphicsUVStartsAtTop"));
            result.RemoveAll(x => x.Key.Contains("graphicsShaderLevel"));
            result.RemoveAll(x => x.Key.Contains("graphicsPixelFillrate"));
            result.RemoveAll(x => x.Key.Contains("graphicsMultiThreaded"));

            systemInfoDict = result.OrderBy(x => x.Key).ToList().ToDictionary(x => x.Key, x => x.Value);

            // Serialize the dictionary to JSON
            return systemInfoDict.ToJson(Formatting.Indented);
        }

        public static void SendExceptionEmail(Exception ex, int errorCode, string logs)
        {
            Debug.Log("Send Exception Email");
            // The body holds a localized header, the error code, the exception text and the logs;
            // OpenEmailSupport then adds the system properties and the footer.
            OpenEmailSupport($"{ScriptLocalization.support.critical_startup_email_header}\nError[{errorCode}]\n-----\n" + $"{ex}\n\n{logs}\n");
        }

        public static string GenerateDisplayNameFromEmail(string email)
        {
            string cleanedInput = "";
            try
            {
                int atIndex = email.IndexOf("@");
                // Text without an @ is returned unchanged.
                if (atIndex == -1)
                {
                    return email;
                }
                // Runs of non-letter characters become single spaces, and the result is then
                // trimmed and title-cased in the current culture. For example, the local part
                // blue.reef_99 gives Blue Reef.
                cleanedInput = Regex.Replace(email.Substring(0, atIndex), @"\P{L}+", " ");
                // Title Case the name
                cleanedInput = CultureInfo.CurrentCulture.TextInfo.ToTitleCase(cleanedInput.Trim());
            } catch (Exception e)
            {
                // Any failure, such as a null email, is only logged, and the empty initial value
                // is returned.
                System.Console.WriteLine("Error generating display name: " + e.Message);
            }

            return cleanedInput;
        }

        /// <summary>
        ///     Sending an email with an attachment is not supported; shows a warning alert instead.
        /// </summary>
        /// <param name="recipient"></param>
        /// <param name="subject"></param>
        /// <param name="body"></param>
        /// <param name="filePath"></param>

        public static void SendEmailWithFile(string recipient, string subject, string body, string filePath)
        {
            DialogManager.ShowAlert($"No support at this time. Should not reach the user.", "Work In Progress", MaterialIconHelper.GetIcon(MaterialIconEnum.WARNING));
        }
    }
}
