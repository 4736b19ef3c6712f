/*
 * Declares the options for the clean verb: an optional data root directory and four flags that are
 * false unless given. Per their help texts, purge, orphan and truncate pick cleanup steps, and
 * execute turns the default dry run, which only reports results, into real deletion.
 */
using CommandLine;

namespace PriraTor.WebApps.FileManagement.Tool.ParsedOptions
{
    [Verb("clean", HelpText = "File management clean options")]
    public class CleanOptions
    {
        [Option("directory", Required = false, HelpText = "Root directory that contains file management data")]
        public string Directory { get; set; }

        [Option('x', "execute", Required = false, HelpText = "Execute the deletion, otherwise a dry-run will be performed, and results will be reported", Default = false)]
        public bool Execute { get; set; }

        [Option('p', "purge", HelpText = "Purge binary data referenced by deleted files", Default = false)]
        public bool Purge { get; set; }

        [Option('o', "orphan", HelpText = "Scan for orphaned BLOBS that are not referenced in the file management DB", Default = false)]
        public bool Orphaned { get; set; }

        [Option('t', "truncate", HelpText = "Truncate deleted rows from the file management database, including all metadata, and history", Default = false)]
        public bool Truncate { get; set; }
    }
}
