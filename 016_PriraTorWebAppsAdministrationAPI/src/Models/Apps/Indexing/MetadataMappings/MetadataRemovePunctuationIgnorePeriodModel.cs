/*
 * Transform with no extra settings; TypeId must equal its discriminator key exactly.
 */
namespace PriraTor.WebApps.Administration.API.Models.Apps.Indexing.MetadataMappings;

public class MetadataRemovePunctuationIgnorePeriodModel : MetadataMapBaseModel
{
    public const string TypeId = "RemovePunctuationIgnorePeriod";
}
