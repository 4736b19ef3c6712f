/*
 * Output destination whose settings are a nested PriraTor server output configuration model;
 * TypeId returns its Name constant.
 */
using PriraTor.WebApps.Administration.API.Models.Shared.Output.Models;

namespace PriraTor.WebApps.Administration.API.Models.Apps.Uploads.Outputs;

public class FUAPriraTorServerOutputConfiguration : FUAOutputConfiguration
{
    public new const string Name =
        "PriraTor.FUA.OutputDestination.PriraTorServer";

    public override string TypeId => Name;
    public PriraTorOutputConfigurationModel? Configuration { get; set; }
}
