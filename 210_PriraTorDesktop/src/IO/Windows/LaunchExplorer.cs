/*
 * Starts Windows Explorer in three ways: plain, opened at a path, or with an item selected.
 * OpenPath falls back to plain Explorer for an empty or missing path. SelectPath throws
 * ArgumentException in those cases instead.
 */
using Microsoft.Extensions.Logging;

namespace PriraTor.Desktop.IO.Windows
{
    internal class LaunchExplorer
    {
        private readonly ILogger _logger;

        private const string EXPLORER_EXE = "explorer.exe";

        public LaunchExplorer(ILogger logger)
        {
            _logger = logger;
        }

        public void Open()
        {
            _logger.LogInformation("Launching explorer.exe");
            System.Diagnostics.Process.Start(EXPLORER_EXE);
        }

        public void OpenPath(string path)
        {
            if (!string.IsNullOrEmpty(path))
            {
                // Either an existing folder or an existing file is passed to Explorer as the
                // target.
                if (System.IO.Directory.Exists(path) || System.IO.File.Exists(path))
                {
                    _logger.LogInformation($"Launching {EXPLORER_EXE} at path '{path}'");
                    System.Diagnostics.Process.Start(EXPLORER_EXE, path);
                }
                else
                {
                    _logger.LogWarning($"Launching {EXPLORER_EXE} without missing path '{path}'");
                    System.Diagnostics.Process.Start(EXPLORER_EXE);
                }
            }
            else
            {
                _logger.LogInformation("Launching explorer.exe");
                System.Diagnostics.Process.Start(EXPLORER_EXE);
            }
        }

        /// <summary>
        /// Both checks run before logging, so no process starts for a bad path.
        /// </summary>
        public void SelectPath(string path)
        {
            if (string.IsNullOrEmpty(path))
            {
                throw new ArgumentException("path is null or empty");
            }

            if (!(System.IO.Directory.Exists(path) || System.IO.File.Exists(path)))
            {
                throw new ArgumentException("path '" + path + "' does not exist");
            }

            _logger.LogInformation($"Launching {EXPLORER_EXE} and selecting item at path '{path}'");
            // The path is quoted after /select, so a path with spaces stays one argument; Explorer
            // opens the containing folder with the item highlighted.
            var explorer_args = "/select, \"" + path + "\"";

            System.Diagnostics.Process.Start(EXPLORER_EXE, explorer_args);
        }
    }
}
