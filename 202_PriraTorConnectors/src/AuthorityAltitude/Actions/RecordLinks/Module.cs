/*
 * Holds one module's five text settings, which the serialisers write and parse.
 */
namespace PriraTor.Connectors.AuthorityAltitude.Actions.RecordLinks;

internal sealed class Module
{
    public string DisplayName { get; set; }
    internal string SearchId { get; set; }
    internal string PrefixCode { get; set; }
    internal string DataField { get; set; }
    internal string Description { get; set; }
}
