namespace PriraTor.WebApps.Administration.API.Models.Shared.Output.Models;

/// <summary>
/// Where output goes on the PriraTor server (a route, or a document queue), API side of
/// PriraTorServerUploadConfiguration.
/// </summary>
public class PriraTorOutputConfigurationModel
{
    public PriraTorOutputConfigurationTypeModel Type { get; set; }
    public Guid TargetId { get; set; }
    public Guid RouteId { get; set; }
    public string RouteName { get; set; }
    public Guid? DocumentQueueId { get; set; }
}
