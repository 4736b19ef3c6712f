/*
 * A definition that nests one further definition, Member, of any subtype or null.
 */
namespace PriraTor.WebApps.API.Contracts.Metadata.Definitions
{
    public sealed class CollectionMetadataDefinition : MetadataDefinition
    {
        public MetadataDefinition? Member { get; set; }
    }
}
