using System.Diagnostics;

namespace MideDex.FavoriteDocuments
{
    internal static class WindowsShell
    {
        /// <summary>
        /// Runs a command line through the shell: a quoted first part is the file, e.g.
        /// "\"C:\Program Files\x.exe\" a.txt" runs C:\Program Files\x.exe with a.txt; otherwise
        /// the file ends at the first space. A null directory keeps the current one.
        /// </summary>
        public static void Execute(string command, string workingDirectory)
        {
            string commandLine = command.Trim();
            string file;
            string arguments;
            if (commandLine.StartsWith("\"") && commandLine.IndexOf('"', 1) > 0)
            {
                int end = commandLine.IndexOf('"', 1);
                file = commandLine.Substring(1, end - 1);
                arguments = commandLine.Substring(end + 1);
            }
            else
            {
                int end = commandLine.IndexOf(' ');
                file = end < 0 ? commandLine : commandLine.Substring(0, end);
                arguments = end < 0 ? "" : commandLine.Substring(end + 1);
            }
            ProcessStartInfo startInfo = new ProcessStartInfo(file, arguments.Trim());
            startInfo.UseShellExecute = true;
            if (workingDirectory != null)
            {
                startInfo.WorkingDirectory = workingDirectory;
            }
            Process.Start(startInfo);
        }
    }
}
