/*
 * Transform with no settings beyond Enabled; TypeId mirrors its discriminator key.
 */
namespace PriraTor.WebApps.Administration.API.Models.Apps.Indexing.MetadataMappings;

public class MetadataRemoveNumericModel : MetadataMapBaseModel
{
    public const string TypeId = "RemoveNumeric";
}
