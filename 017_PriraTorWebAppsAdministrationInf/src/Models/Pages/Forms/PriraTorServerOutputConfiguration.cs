/*
 * Output configuration targeting a PriraTor server with an upload configuration, naming settings
 * and an output selection; the integration server configuration reuses the same naming and output
 * types.
 */
using PriraTor.WebApps.Administration.Infrastructure.Models.Pages.Indexing;
using PriraTor.WebApps.Administration.Pages.Indexing.Processing;

namespace PriraTor.WebApps.Administration.Infrastructure.Models.Pages.Forms;

public class PriraTorServerOutputConfiguration : OutputConfiguration
{
    public override string TypeId => Name;

    public const string Name = "PriraTor.OutputConfiguration.PriraTorServer";

    public PriraTorServerUploadConfiguration Configuration { get; set; }

    public UploadNamingSettings Naming { get; set; }

    public OutputSelection Outputs { get; set; }
}
