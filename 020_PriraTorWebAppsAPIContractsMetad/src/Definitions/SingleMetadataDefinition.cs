/*
 * A leaf definition adding nothing to Id; only its discriminator sets it apart.
 */
namespace PriraTor.WebApps.API.Contracts.Metadata.Definitions
{
    public sealed class SingleMetadataDefinition : MetadataDefinition
    {
    }
}
