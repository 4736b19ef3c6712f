/*
 * Declares the options for the backup verb: an optional data root directory and an optional output
 * file path, both left null when not given on the command line.
 */
using CommandLine;

namespace PriraTor.WebApps.FileManagement.Tool.ParsedOptions
{
    [Verb("backup", HelpText = "Back up file management storage for later restoration")]
    public class BackupOptions
    {
        [Option("directory", Required = false, HelpText = "Root directory that contains file management data")]
        public string Directory { get; set; }

        [Option('o', "output", Required = false, HelpText = "Full path of the file to output")]
        public string Output { get; set; }
    }
}
