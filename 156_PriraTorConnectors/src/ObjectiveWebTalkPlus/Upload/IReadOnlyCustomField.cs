namespace PriraTor.Connectors.ObjectiveWebTalkPlus.Upload;

/// <summary>
/// Indicates a read-only custom field
/// </summary>
internal interface IReadOnlyCustomField
{
    /// <summary>
    /// Exposes the name, value and selected type of a custom field, all read-only.
    /// </summary>
    string Name { get; }
    string Value { get; }
    string SelectedType { get; }
}
