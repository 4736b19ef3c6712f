/*
 * Adapts a stored FUA upload page to IUploadPage. Most properties read straight from the wrapped
 * model, and restrictions go through LegacyRestrictions. Output destinations are mapped by model
 * subtype into Azure blob, file-system or PriraTor server outputs.
 */
using System.Collections.Generic;
using System.Linq;
using PriraTor.WebApps.Administration.Fields;
using PriraTor.WebApps.Administration.Pages.Upload;
using PriraTor.WebApps.Administration.Infrastructure.Models.Pages.Upload;
using PriraTor.WebApps.Administration.Infrastructure.Models.Pages.Upload.Output;
using PriraTor.WebApps.Administration.Infrastructure.Pages.Upload.Outputs;

namespace PriraTor.WebApps.Administration.Infrastructure.Pages.Upload
{
    public class LegacyUploadPage : LegacyPage<FUAPage>, IUploadPage
    {
        public LegacyUploadPage(FUAPage fua) : base(fua)
        {
            // Page here is the FUAPage-typed property from LegacyPage<T>, the same object as fua.
            Restrictions = new LegacyRestrictions(Page);
        }

        public string SessionsDirectory => Page.SessionsDirectory;
        public IRestrictions Restrictions { get; }
        public IEnumerable<Field> Fields => Page.Fields;
        /// <summary>
        /// The outputs are recomputed on each read and mapped lazily, so every enumeration yields
        /// new output objects. A destination of any unlisted type comes through as null, because
        /// nothing here filters it out.
        /// </summary>
        public IEnumerable<IUploadOutput> OutputDestinations => getOutputDestinations();
        public string OutputDirectory => Page.CompletedDirectory;
        public string OutputFileName => Page.OutputFileName;
        public string OutputButtonText => Page.OutputButtonText;
        public int ColumnCount => Page.ColumnCount;

        private IEnumerable<IUploadOutput> getOutputDestinations()
        {
            // Select runs when the property is read, so a null OutputDestinations throws
            // ArgumentNullException at that point.
            return Page.OutputDestinations.Select(mapOutput);
        }

        private IUploadOutput mapOutput(FUAOutputDestination output)
        {
            switch (output)
            {
                case FUAAzureBlobStorageOutputDestination a:
                    // Each output constructor copies Id, OutputName and Enabled from the base
                    // destination; the initializer then fills in the fields that only that subtype
                    // has.
                    return new AzureBlobStorageUploadOutput(output)
                    {
                        ExternalConnectionId = a.ExternalConnectionId,
                        Container = a.Container,
                        Directory = a.Directory,
                        OutputFileName = a.OutputFileName
                    };
                case FUAFileSystemOutputDestination f:
                    return new FileSystemUploadOutput(output)
                    {
                        OutputFileName = f.OutputFileName,
                        OutputDirectory = f.OutputDirectory
                    };
                case FUAPriraTorServerOutputDestination e:
                    return new PriraTorUploadOutput(output)
                    {
                        Configuration = e.Configuration
                    };
                default:
                    return null;
            }
        }
    }
}
