/*
 * Output settings that upload items to a server using a PriraTorServerUploadConfiguration; TypeId
 * returns the Name constant and Items starts as an empty array.
 */
using PriraTor.WebApps.Administration.Infrastructure.Models.Pages.Forms.OutputItems;
using PriraTor.WebApps.Administration.Infrastructure.Models.Pages.Indexing;

namespace PriraTor.WebApps.Administration.Infrastructure.Models.Pages.Forms.OutputConfigurations
{
    public class PriraTorServerOutputConfiguration : OutputConfiguration
    {
        public const string Name = "PriraTor.OutputConfiguration.PriraTorServer";

        public override string TypeId => Name;

        public PriraTorServerUploadConfiguration Configuration { get; set; }

        public OutputItem[] Items { get; set; } = new OutputItem[] { };
    }
}
