/*
 * Runs a command line as a separate process and blocks until it exits. The line is split into a
 * program and its arguments, and the program is started through the shell with the requested
 * window style. Exit code 0 is success, and any other code is a failure that still carries the
 * code as its value. An exception while starting or waiting becomes a failure holding the
 * exception and the command line.
 */
using FluentResults;

namespace PriraTor.Core.Common
{
    public class WindowsProcessUtil
    {
        public static Result<int> ExecuteCommandAndWait(string command_line, WindowStates window_state, Microsoft.Extensions.Logging.ILogger logger)
        {
            try
            {
                System.Diagnostics.ProcessStartInfo process_info = new System.Diagnostics.ProcessStartInfo
                {
                    FileName = GetFileFromCommandLine(command_line),
                    Arguments = GetParamsFromCommandLine(command_line),
                    WindowStyle = WindowStatesToProcessWindowStyle(window_state),
                    UseShellExecute = true
                };

                // WaitForExit has no timeout, so the caller stays blocked for as long as the
                // process runs.
                using (System.Diagnostics.Process process = System.Diagnostics.Process.Start(process_info))
                {
                    process.WaitForExit();
                    if (process.ExitCode == 0)
                    {
                        return Result.Ok(process.ExitCode);
                    }
                    return Result.Fail<int>($"Exit code is {process.ExitCode}").WithValue(process.ExitCode);
                }
            }
            catch (System.Exception ex)
            {
                Microsoft.Extensions.Logging.LoggerExtensions.LogWarning(logger, "Failed to execute command line: '{command_line:l}'", command_line);
                Microsoft.Extensions.Logging.LoggerExtensions.LogWarning(logger, "Error = {message}", ex.Message);

                // The exception is logged as two warnings, then wrapped with the command line
                // attached as CommandLine metadata.
                return Result.Fail(new ExceptionalError(ex).WithMetadata("CommandLine", command_line));
            }
        }

        /// <summary>
        /// A line with a leading quote yields the text up to the next quote, e.g. "my app.exe" -v
        /// gives my app.exe; otherwise the text up to the first space is taken, so notepad a.txt
        /// gives notepad. A quoted line with no closing quote, or an unquoted one without spaces,
        /// is returned whole after trimming.
        /// </summary>
        private static string GetFileFromCommandLine(string command_line)
        {
            command_line = command_line ?? string.Empty;
            command_line = command_line.Trim();
            string file_without_params = command_line;

            if (command_line.StartsWith("\"") && command_line.Length > 2)
            {
                int end_quote = command_line.IndexOf('"', 1);
                if (end_quote > 0)
                {
                    int length = end_quote - 1;
                    file_without_params = command_line.Substring(1, length);
                }
            }
            else if (command_line.Contains(' '))
            {
                int index_of_first_space = file_without_params.IndexOf(' ');
                file_without_params = command_line.Substring(0, index_of_first_space);
            }

            return file_without_params;
        }

        /// <summary>
        /// Returns whatever follows the program part, trimmed, or empty when the program part is
        /// the whole line.
        /// </summary>
        private static string GetParamsFromCommandLine(string command_line)
        {
            string params_without_file = string.Empty;
            command_line = command_line ?? string.Empty;
            command_line = command_line.Trim();
            string file_without_params = GetFileFromCommandLine(command_line);
            if (command_line.Length > file_without_params.Length)
            {
                if (command_line.StartsWith("\""))
                {
                    // The + 2 skips both quotes around the program. For "my app.exe" -v the
                    // program is 10 characters, so the substring starts at 12 and gives -v after
                    // trimming.
                    params_without_file = command_line.Substring(file_without_params.Length + 2);
                }
                else
                {
                    params_without_file = command_line.Substring(file_without_params.Length);
                }
            }
            return params_without_file.Trim();
        }

        private static System.Diagnostics.ProcessWindowStyle WindowStatesToProcessWindowStyle(WindowStates window_state)
        {
            switch (window_state)
            {
                case WindowStates.SW_HIDE:
                    return System.Diagnostics.ProcessWindowStyle.Hidden;
                case WindowStates.SW_SHOWMAXIMIZED:
                    return System.Diagnostics.ProcessWindowStyle.Maximized;
                case WindowStates.SW_MINIMIZE:
                    return System.Diagnostics.ProcessWindowStyle.Minimized;
                case WindowStates.SW_SHOWNORMAL:
                    return System.Diagnostics.ProcessWindowStyle.Normal;
            }
            // Any WindowStates value not listed above starts the process with a normal window.
            return System.Diagnostics.ProcessWindowStyle.Normal; // not currently mapping
        }

    }
}
