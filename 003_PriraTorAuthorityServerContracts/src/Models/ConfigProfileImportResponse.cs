/*
 * Reports the outcome of a config profile import: whether the profile already existed, its root
 * and profile directories, its folder and file counts, whether a PriraTor config was found,
 * whether the import completed, and a temp path.
 */
namespace PriraTor.AuthorityServer.Contracts.Models
{
    public class ConfigProfileImportResponse {
        public bool AlreadyExists { get; set; }
        public string Name { get; set; }
        public string RootDir { get; set; }
        public string ConfigProfileDir { get; set; }
        public int NumberOfFolders { get; set; }
        public int NumberOfFiles { get; set; }
        public bool HasPriraTorConfig { get; set; }
        public bool CompletedImport { get; set; }
        public string TempDirectoryPath { get; set; }
    }
}
