/*
 * A definition holding an array of child definitions, allowing trees of any depth.
 */
namespace PriraTor.WebApps.API.Contracts.Metadata.Definitions
{
    public sealed class ObjectMetadataDefinition : MetadataDefinition
    {
        public MetadataDefinition [ ]? Members { get; set; }
    }
}
