// Stand-in for the file browsers' dialog window (shared by the file-browser replacements): asks for the path on the console.
using System;

namespace Assets.PygmyMonkey.FileBrowser.Scripts
{
    public static class FileBrowserConsolePrompt
    {
        /// <summary>Where the answer is read from; the console by default, a host may hand its own line reader in.</summary>
        public static Func<string> ReadLine = Console.ReadLine;

        /// <summary>Prints the question and reads one line: the path, or null when the line is empty (cancel) or input ended.</summary>
        public static string Ask(string title, string startPath, string extensionsOrDefault = null)
        {
            Console.WriteLine($"[file browser] {title} (start: {startPath}{(string.IsNullOrEmpty(extensionsOrDefault) ? "" : ", " + extensionsOrDefault)})");
            Console.WriteLine("[file browser] type a path, or an empty line to cancel:");
            var line = ReadLine?.Invoke();
            line = line?.Trim().Trim('"');
            return string.IsNullOrEmpty(line) ? null : line;
        }

        /// <summary>Several paths on one line, separated by ';'; null on cancel.</summary>
        public static string[] AskMany(string title, string startPath, string extensions = null)
        {
            var line = Ask(title + " (several paths: separate with ;)", startPath, extensions);
            return line?.Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries);
        }
    }
}
