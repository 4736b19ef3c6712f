/*
 * Credit-card detection settings, with a flag that limits results to valid card numbers.
 */
namespace PriraTor.WebApps.Administration.API.Models.Apps.Indexing.Processors.IdentifyInfo;

public class IdentifyCreditCardConfigurationModel : IdentifyInfoConfigurationModel
{
    public string TargetMetadataId { get; set; }
    public bool OnlyIncludeValidCardNumbers { get; set; }
}
