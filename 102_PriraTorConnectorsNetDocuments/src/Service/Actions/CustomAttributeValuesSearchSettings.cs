/*
 * Three mutable nullable strings with no defaults, so any left unassigned reads as null.
 */
namespace PriraTor.Connectors.NetDocuments.Service.Actions;

internal class CustomAttributeValuesSearchSettings
{
    public string? RootRepository { get; set; }
    public string? Attribute { get; set; }
    public string? ParentKey { get; set; }
}
