/*
 * Output settings for the integration server, held as UploadFunctionSettings, plus the items to
 * output; TypeId returns Name and Items starts as an empty array.
 */
using PriraTor.WebApps.Administration.Infrastructure.Models.Pages.Forms.OutputItems;
using PriraTor.WebApps.Administration.Integrations;

namespace PriraTor.WebApps.Administration.Infrastructure.Models.Pages.Forms.OutputConfigurations
{
    public class IntegrationServerOutputConfiguration : OutputConfiguration
    {
        public const string Name = "PriraTor.OutputConfiguration.IntegrationServer";

        public override string TypeId => Name;

        public UploadFunctionSettings Integration { get; set; }

        public OutputItem[] Items { get; set; } = new OutputItem[] { };
    }
}
