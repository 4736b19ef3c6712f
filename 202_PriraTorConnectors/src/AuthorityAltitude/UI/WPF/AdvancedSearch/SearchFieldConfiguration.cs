/*
 * Describes one search input: the queried field path, its label and type.
 */
namespace PriraTor.Connectors.AuthorityAltitude.UI.WPF.AdvancedSearch;

internal record SearchFieldConfiguration(string Field, string DisplayName, FieldDataTypes DataType);
