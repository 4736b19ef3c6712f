/*
 * Holds one profile's name, directory path, newest file time, and its tracked files keyed
 * case-insensitively by path.
 */
namespace PriraTor.AuthorityServer.ConfigProfiles
{
    internal class ConfigProfile : IConfigProfileSummary
    {
        public string Name { get; set; }
        public string FullPath { get; set; }
        public DateTime NewestFileTime { get; set; }
        public Dictionary<string,FileDetails> Files { get; } = new(StringComparer.InvariantCultureIgnoreCase);

    }
}
