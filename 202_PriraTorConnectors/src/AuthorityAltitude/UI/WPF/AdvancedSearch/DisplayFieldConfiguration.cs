/*
 * Pairs a grid column header with the JSON path read from each result.
 */
namespace PriraTor.Connectors.AuthorityAltitude.UI.WPF.AdvancedSearch;

internal record DisplayFieldConfiguration(string DisplayName, string JsonPath);
