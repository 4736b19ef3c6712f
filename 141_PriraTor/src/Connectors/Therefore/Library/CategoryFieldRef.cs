using PriraTor.Connectors.Therefore.Library.Models;

namespace PriraTor.Connectors.Therefore.Library;

/// <summary>
/// References a Category field
/// </summary>
public class CategoryFieldRef
{
    /// <summary>
    /// Column Name (if able to be determined)
    /// </summary>
    public string? ColumnName { get; init; }
    
    /// <summary>
    /// Field Number (if Column Name cannot be determined)
    /// </summary>
    public int? FieldNumber { get; init; }

    /// <summary>
    /// Indicates whether this instance matches the provided category field
    /// </summary>
    /// <param name="field">Category Field</param>
    /// <returns></returns>
    public bool MatchesField(CategoryField field)
    {
        // The column name takes precedence over the field number; FromField sets both, but
        // matching then compares only the column name, ignoring culture-sensitive case.
        if (!string.IsNullOrEmpty(ColumnName))
        {
            return string.Equals(ColumnName, field.ColumnName, StringComparison.CurrentCultureIgnoreCase);
        }

        if (FieldNumber.HasValue)
        {
            return FieldNumber == field.FieldNo;
        }
        // A reference holding neither a column name nor a field number matches no field.
        return false;
    }

    /// <inheritdoc />
    public override string ToString()
    {
        if (!string.IsNullOrEmpty(ColumnName))
            return ColumnName;
        // Produces the "#n" form that Parse reads back; with no field number this gives just "#",
        // which Parse cannot read.
        return $"#{FieldNumber}";
    }

    /// <summary>
    /// Creates an instance of a  <see cref="CategoryFieldRef"/> from a category field.
    /// </summary>
    /// <param name="field">Category Field</param>
    /// <returns></returns>
    public static CategoryFieldRef FromField(CategoryField field)
    {
        return new CategoryFieldRef
        {
            ColumnName = field.ColumnName,
            FieldNumber = field.FieldNo
        };
    }
    
    /// <summary>
    /// Attempts to create an instance of a <see cref="CategoryFieldRef"/> from the input string.
    /// The input string can be a column name, or a field number prefixed with '#'
    /// </summary>
    /// <param name="input">Input string</param>
    /// <returns></returns>
    public static CategoryFieldRef Parse(string input)
    {
        // Only a leading '#' marks a field number, so a column name that starts with '#' cannot be
        // written this way. Null input throws.
        if (input.StartsWith("#"))
        {
            return new CategoryFieldRef
            {
                FieldNumber = int.Parse(input.Substring(1))
            };
        }

        return new CategoryFieldRef
        {
            ColumnName = input
        };
    }
}
