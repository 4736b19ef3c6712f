/*
 * One metadata table row: the item id and its serialised text.
 */
namespace PriraTor.WebApps.FileManagement.Bundle.Indexed.Dto
{
    internal class MetadataDto
    {
        public string Id { get; set; }
        public string Value { get; set; }

    }
}
