/*
 * Holds the settings for a custom attribute search: an attribute number and an optional parent
 * attribute name.
 */
namespace PriraTor.Connectors.iManageWork.Service.Actions
{
    internal record CustomAttributesSearchSettings
    {
        public int CustomAttributeNumber { get; init; }
        public string? ParentCustomAttributeName { get; init; }
    }
}
