/*
 * Holds the stored model of a file-upload page and its output destination types. The page's
 * constructor fixes PageType to FUA, and its lists start empty, so a new page has no fields or
 * destinations rather than null ones. Each destination subclass reports a fixed TypeId string
 * through a get-only override. Each also adds the settings for its own target: a blob container
 * and directory, a file-system directory, or a server upload configuration.
 */
using System.Xml.Serialization;
using PriraTor.WebApps.Administration.Fields;
using PriraTor.WebApps.Administration.Infrastructure.Models.Pages.Indexing;
using PriraTor.WebApps.Administration.Infrastructure.Models.Pages.Upload.Output;
using PriraTor.WebApps.Administration.Infrastructure.Pages;

namespace PriraTor.WebApps.Administration.Infrastructure.Models.Pages.Upload
{
    /// <summary>
    /// A file-upload page (File Upload Assistant) as stored in the settings file: where sessions and
    /// completed uploads go, its fields, restrictions and output destinations.
    /// </summary>
    public class FUAPage : AppPage, IFieldedPage
    {
        public FUAPage()
        {
            PageType = PageType.FUA;
        }

        public List<Field> Fields { get; set; } = new List<Field>();
        public int ColumnCount { get; set; }
        public string SessionsDirectory { get; set; }
        public string CompletedDirectory { get; set; }
        public string OutputFileName { get; set; }
        public string OutputButtonText { get; set; }
        public bool RestrictFileSize { get; set; }
        /// <summary>
        /// The size limit is a long, so it can exceed the int range used by the file count. Each
        /// Restrict flag is paired with the amount or regex beside it.
        /// </summary>
        public long RestrictFileSizeAmount { get; set; }
        public bool RestrictFileTypes { get; set; }
        public string RestrictFileTypesRegex { get; set; }
        public bool RestrictFileCount { get; set; }
        public int RestrictFileCountAmount { get; set; }
        public List<FUAOutputDestination> OutputDestinations { get; set; } = new List<FUAOutputDestination>();
    }
}

namespace PriraTor.WebApps.Administration.Infrastructure.Models.Pages.Upload.Output
{
    public class FUAAzureBlobStorageOutputDestination : FUAOutputDestination
    {
        /// <summary>
        /// Fixed per class and get-only, so assignment cannot change it.
        /// </summary>
        public override string TypeId => "PriraTor.UploadOutput.AzureBlobStorage";
        /// <summary>
        /// Holds only the Guid of an external connection, not the connection's details.
        /// </summary>
        public Guid ExternalConnectionId { get; set; }
        public string Container { get; set; }
        public string Directory { get; set; }
        public string OutputFileName { get; set; }
    }

    public class FUAFileSystemOutputDestination : FUAOutputDestination
    {
        public override string TypeId => "PriraTor.UploadOutput.FileSystem";
        public string OutputDirectory { get; set; }
        public string OutputFileName { get; set; }
    }

    public class FUAPriraTorServerOutputDestination : FUAOutputDestination
    {
        public override string TypeId => "PriraTor.UploadOutput.PriraTorServer";
        public PriraTorServerUploadConfiguration Configuration { get; set; }
    }
}
