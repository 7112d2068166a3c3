// Stand-in for IngameDebugConsole's DebugLogConsole: runs a typed command line by name with parsed arguments.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine;

namespace IngameDebugConsole
{
    public static class DebugLogConsole
    {
        private static Dictionary<string, List<MethodInfo>> _commands;

        /// <summary>Every static method with [ConsoleMethod] in the loaded assemblies, by command name.</summary>
        private static Dictionary<string, List<MethodInfo>> Commands
        {
            get
            {
                if (_commands == null) _commands = FindCommands();
                return _commands;
            }
        }

        private static Dictionary<string, List<MethodInfo>> FindCommands()
        {
            var commands = new Dictionary<string, List<MethodInfo>>(StringComparer.OrdinalIgnoreCase);
            var own = typeof(ConsoleMethodAttribute).Assembly;
            foreach (var assembly in AppDomain.CurrentDomain.GetAssemblies())
            {
                if (assembly != own && !assembly.GetReferencedAssemblies().Any(a => a.Name == own.GetName().Name)) continue;
                Type[] types;
                try { types = assembly.GetTypes(); }
                catch (ReflectionTypeLoadException e) { types = e.Types.Where(t => t != null).ToArray(); }
                foreach (var type in types)
                foreach (var method in type.GetMethods(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                foreach (var attribute in method.GetCustomAttributes<ConsoleMethodAttribute>(false))
                {
                    if (!commands.TryGetValue(attribute.Command, out var list))
                        commands[attribute.Command] = list = new List<MethodInfo>();
                    list.Add(method);
                }
            }
            return commands;
        }

        /// <summary>
        /// Runs "name arg1 arg2 ..." (quotes keep spaces in one argument). Of the methods with that name, the first whose
        /// parameters take the arguments runs; missing arguments take their defaults. Returns false when none fits.
        /// </summary>
        public static bool ExecuteCommand(string command)
        {
            var words = SplitLine(command);
            if (words.Count == 0) return false;
            if (!Commands.TryGetValue(words[0], out var methods))
                _commands = FindCommands(); // assemblies loaded since the last search may hold it
            if (!Commands.TryGetValue(words[0], out methods))
            {
                Debug.LogWarning("Can't find command: " + words[0]);
                return false;
            }
            var arguments = words.Skip(1).ToList();
            foreach (var method in methods.OrderBy(m => Math.Abs(m.GetParameters().Length - arguments.Count)))
            {
                if (!TryParseArguments(method.GetParameters(), arguments, out var values)) continue;
                var result = method.Invoke(null, BindingFlags.DoNotWrapExceptions, null, values, null);
                if (method.ReturnType != typeof(void))
                    Debug.Log("Returned: " + (result ?? "null"));
                // This stub reports through its bool result whether a command ran, while
                // IngameDebugConsole's own ExecuteCommand returns void.
                return true;
            }
            Debug.LogWarning("Can't run " + words[0] + " with arguments: " + string.Join(" ", arguments));
            return false;
        }

        private static bool TryParseArguments(ParameterInfo[] parameters, List<string> arguments, out object[] values)
        {
            values = new object[parameters.Length];
            if (arguments.Count > parameters.Length) return false;
            for (int i = 0; i < parameters.Length; i++)
            {
                if (i >= arguments.Count)
                {
                    if (!parameters[i].HasDefaultValue) return false;
                    values[i] = parameters[i].DefaultValue;
                    continue;
                }
                if (!TryParse(parameters[i].ParameterType, arguments[i], out values[i])) return false;
            }
            return true;
        }

        private static bool TryParse(Type type, string text, out object value)
        {
            value = null;
            try
            {
                if (type == typeof(string)) value = text;
                else if (type.IsEnum) value = Enum.Parse(type, text, true);
                else if (type == typeof(bool))
                    value = text == "1" || (text != "0" && bool.Parse(text));
                else value = Convert.ChangeType(text, type, CultureInfo.InvariantCulture);
                return true;
            }
            catch (Exception e) when (e is FormatException || e is InvalidCastException || e is OverflowException || e is ArgumentException)
            {
                return false;
            }
        }

        private static List<string> SplitLine(string line)
        {
            var words = new List<string>();
            var word = new StringBuilder();
            bool quoted = false, any = false;
            foreach (var ch in line ?? "")
            {
                if (ch == '"') { quoted = !quoted; any = true; }
                else if (char.IsWhiteSpace(ch) && !quoted)
                {
                    if (any) words.Add(word.ToString());
                    word.Clear();
                    any = false;
                }
                else { word.Append(ch); any = true; }
            }
            if (any) words.Add(word.ToString());
            return words;
        }
    }
}
