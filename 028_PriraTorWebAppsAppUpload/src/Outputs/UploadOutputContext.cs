/*
 * Carries the session directory, commit metadata and user profile; CommitSession builds one
 * instance and shares it across every output it runs.
 */
using System.IO.Abstractions;
using PriraTor.WebApps.Account;
using PriraTor.WebApps.Metadata;

namespace PriraTor.WebApps.App.Upload.Outputs
{
    public class UploadOutputContext
    {
        public IDirectoryInfo SessionDirectory { get; set; }
        public IMetadataCollection Metadata { get; set; }
        public IProfile User { get; set; }
    }
}
