/*
 * Carries one selected item's identifier and name, each paired with a path string.
 */
namespace PriraTor.Connectors.ObjectiveWebTalkPlus.UI.Forms;

/// <summary>
/// Init-only properties and record equality compare selections by all four values.
/// </summary>
internal record KeywordBrowseSelection
{
    public string Id { get; init; }

    public string IdPath { get; init; }

    public string Name { get; init; }

    public string NamePath { get; init; }
}
