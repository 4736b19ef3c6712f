/*
 * Azure AI Language detection settings; Entities is a single string, and the output goes to
 * TargetMetadataId.
 */
namespace PriraTor.WebApps.Administration.API.Models.Apps.Indexing.Processors.IdentifyInfo;

public class IdentifyAzureAiLanguageConfigurationModel : IdentifyInfoConfigurationModel
{
    public string TargetMetadataId { get; set; }
    public Guid? ExternalConnectionId { get; set; }
    public string Entities { get; set; }
}
