/*
 * Init-only settings for the Search Objects dialog: default type, field, operator and value, the
 * searchable types, and whether multi-select is allowed.
 */
#nullable enable

namespace PriraTor.Connectors.ObjectiveWebTalkPlus.UI.Wpf.SearchObjects;

/// <summary>Configures the behaviour of the Search Objects dialog</summary>
internal sealed class SearchObjectsDialogOptions
{
    public string? DefaultObjectType { get; init; }
    public string[]? SearchableObjectTypes { get; init; }
    public string? DefaultSearchField { get; init; }
    public string? DefaultSearchOperator { get; init; }
    public string? DefaultSearchValue { get; init; }
    public bool AllowMultiSelect { get; init; }
}
