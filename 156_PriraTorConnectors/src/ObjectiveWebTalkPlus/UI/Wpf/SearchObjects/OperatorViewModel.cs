using PriraTor.ObjectiveEcmApi.Models;

namespace PriraTor.Connectors.ObjectiveWebTalkPlus.UI.Wpf.SearchObjects;

/// <summary>
///     Represents a "operator" in the search dialog.
/// </summary>
internal sealed class OperatorViewModel
{
    /// <summary>
    ///     Gets or sets the operators's label.
    /// </summary>
    public required string Name { get; init; }

    /// <summary>
    ///     Gets or sets the operator's definition.
    /// </summary>
    public required Operator Definition { get; init; }

    /// <summary>
    ///     Create a <see cref="OperatorViewModel" /> from a <see cref="Operator" />.
    /// </summary>
    /// <param name="definition">The operator's definition.</param>
    /// <returns>The view model.</returns>
    public static OperatorViewModel FromDefinition(Operator definition) =>
        new()
        {
            Definition = definition,
            Name = definition.Label
        };
}
