/*
 * Transform with no settings beyond Enabled; TypeId mirrors its discriminator key.
 */
namespace PriraTor.WebApps.Administration.API.Models.Apps.Indexing.MetadataMappings;

public class MetadataRemoveLineBreaksModel : MetadataMapBaseModel
{
    public const string TypeId = "RemoveLineBreaks";
}
