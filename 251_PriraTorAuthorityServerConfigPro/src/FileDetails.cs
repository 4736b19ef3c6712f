/*
 * Describes one tracked file: its profile-relative path, name, newest timestamp, size, and the
 * flag each crawl's sweep uses.
 */
using PriraTor.AuthorityServer.Contracts.Models;

namespace PriraTor.AuthorityServer.ConfigProfiles
{
    public class FileDetails
    {
        public string FilePath { get; set; }
        public string FileName { get; set; }
        public DateTime FileModTime { get; set; }
        public long FileSize { get; set; }

        public bool StillExists { get; set; }

    }
}
