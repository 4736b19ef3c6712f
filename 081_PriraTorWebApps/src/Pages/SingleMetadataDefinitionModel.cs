/*
 * A definition model that adds no members beyond the inherited Id.
 */
namespace PriraTor.WebApps.Pages;

public sealed class SingleMetadataDefinitionModel : MetadataDefinitionModel
{
}
