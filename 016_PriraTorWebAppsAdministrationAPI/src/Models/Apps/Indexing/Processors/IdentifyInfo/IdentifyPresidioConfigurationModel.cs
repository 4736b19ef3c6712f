/*
 * Presidio detection settings, with the same shape as the Azure AI Language model but under their
 * own discriminator.
 */
namespace PriraTor.WebApps.Administration.API.Models.Apps.Indexing.Processors.IdentifyInfo;

public class IdentifyPresidioConfigurationModel : IdentifyInfoConfigurationModel
{
    public string TargetMetadataId { get; set; }
    public Guid? ExternalConnectionId { get; set; }
    public string Entities { get; set; }
}
