/*
 * Pulls namespace, class, method and line number from the first stack-trace frame that matches one
 * pattern and returns them as a five-string tuple whose fourth slot stays empty; every slot is
 * empty when nothing matches.
 */
using System.Text.RegularExpressions;

namespace Assets.Scripts.Utility.Logging
{
    public class StackTraceParser
    {
        public static (string, string, string, string, string) Parse(string trace)
        {
            // Names may hold only letters and dots; the greedy namespace gives up just the last
            // dotted segment, so "A.B.C:Run (at x.cs:5)" yields A.B, C, Run and 5.
            Regex expression = new Regex(
                @"(?<namespace>[a-zA-Z\.]+)\.(?<class>[a-zA-Z\.]+)\:(?<method>[a-zA-Z]+)[\\\(\)\ ]+at [a-zA-Z\.\\]+:(?<line>[0-9]+)");
            MatchCollection matches = expression.Matches(trace);
            var firstMatch = matches.Count > 0 ? matches[0] : null;
            string className = "";
            string methodName = "";
            string paramName = "";
            string stackPram = "";
            string directory = "";
            
            if (firstMatch != null && firstMatch.Success)
            {
                directory = firstMatch.Groups["namespace"].Value.ToString();
                className = firstMatch.Groups["class"].Value.ToString();
                methodName = firstMatch.Groups["method"].Value.ToString();
                paramName = "";
                stackPram = firstMatch.Groups["line"].Value.ToString();
            }

            return (directory, className, methodName, paramName, stackPram);
        }
    }
}
