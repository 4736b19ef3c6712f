using PriraTor.ObjectiveEcmApi.Models.Responses;

namespace PriraTor.Connectors.ObjectiveWebTalkPlus.UI.Wpf.SearchObjects;

/// <summary>
///     Represents a "field" in the search dialog.
/// </summary>
internal sealed class FieldViewModel
{
    /// <summary>
    ///     Gets or sets the field's name.
    /// </summary>
    public required string Name { get; init; }

    /// <summary>
    ///     Gets or sets the field's definition.
    /// </summary>
    public required ResponseFieldDefinition Definition { get; init; }

    /// <summary>
    ///     Create a <see cref="FieldViewModel" /> from a <see cref="ResponseFieldDefinition" />.
    /// </summary>
    /// <param name="definition">The field's definition.</param>
    /// <returns>The view model.</returns>
    public static FieldViewModel FromDefinition(ResponseFieldDefinition definition) =>
        new()
        {
            Definition = definition,
            Name = definition.Name
        };
}
