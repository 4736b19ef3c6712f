using PriraTor.ObjectiveEcmApi.Models.Responses;

namespace PriraTor.Connectors.ObjectiveWebTalkPlus.UI.Wpf.SearchObjects;

/// <summary>
///     Represents an object type in the search dialog.
/// </summary>
internal sealed class ObjectTypeViewModel
{
    /// <summary>
    ///     Gets or sets the object type's label.
    /// </summary>
    public required string Name { get; init; }

    /// <summary>
    ///     Gets or sets the object type's definition.
    /// </summary>
    public required ResponseObjectType? Definition { get; init; }

    /// <summary>
    ///     Gets or sets a value that determines if this item represents a separator.
    /// </summary>
    public required bool IsSeparator { get; init; }

    /// <summary>
    ///     Create a <see cref="ObjectTypeViewModel" /> from a <see cref="ResponseObjectType" />.
    /// </summary>
    /// <param name="definition">The object type's definition.</param>
    /// <returns>The view model.</returns>
    public static ObjectTypeViewModel FromDefinition(ResponseObjectType definition) =>
        new()
        {
            Definition = definition,
            IsSeparator = false,
            Name = definition.Name
        };

    /// <summary>
    ///     Creates a <see cref="ObjectTypeViewModel" /> representing the common types separator.
    /// </summary>
    public static ObjectTypeViewModel CommonTypesSeparator =>
        new()
        {
            Definition = null,
            IsSeparator = true,
            Name = "-----Common Types---------"
        };
}
