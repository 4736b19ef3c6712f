using CommandLine;

namespace PriraTor.WebApps.FileManagement.Tool.ParsedOptions
{
    /// <summary>
    /// Options for the clean that reads the file database connection and the file storage path from
    /// a site's appsettings.json (SQL Server database) instead of a db.db3 in the storage root.
    /// </summary>
    [Verb("cleansql", HelpText = "File management clean of a site whose file database is on SQL Server")]
    public class CleanSqlOptions
    {
        [Option("directory", Required = false, HelpText = "Site directory that holds appsettings.json (or App_Data/appsettings.json)")]
        public string NorvetraDirectory { get; set; }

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
