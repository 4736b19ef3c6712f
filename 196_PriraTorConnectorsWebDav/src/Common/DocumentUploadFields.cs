/*
 * Immutable metadata for a document upload: collection path, name, author, description, display
 * name and a nullable hidden flag, where null stays distinct from false.
 */
namespace PriraTor.Connectors.WebDav.Common
{
    internal record DocumentUploadFields
    {
        public string CollectionPath { get; init; }
#pragma warning disable
        public string Name { get; init; }

        public string Author { get; init; }
#pragma warning restore

        public string Description { get; init; }
        public string DisplayName { get; init; }
        public bool? IsHidden { get; init; }
    }
}
