using PriraTor.Connectors.Therefore.Library.Models;

#pragma warning disable

namespace PriraTor.Connectors.Therefore.Library.Models;

/// <summary>
/// Defines the types of fields that can exist in a Therefore category.
/// </summary>
public enum CategoryFieldTypes
{
    /// <summary>
    /// Values are explicit, so reordering members will not change the numbers they stand for.
    /// </summary>
    String = 0,
    Integer = 1,
    Date = 2,
    Label = 3,
    Currency = 4,
    Boolean = 5,
    NumericCounter = 6,
    TextCounter = 7,
    Table = 8,
    Custom = 9,
    SingleKeyword = 10,
    MultipleKeyword = 11,
    // The names the keyword browse gives the keyword fields: a drop-down list (one keyword) or a multiple selection list.
    DropDownList = SingleKeyword,
    MultipleSelectionList = MultipleKeyword
}
