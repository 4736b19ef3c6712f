namespace PriraTor.Connectors.Therefore.Library.Models;

/// <summary>
/// Defines a Therefore category with metadata fields and keywords.
/// </summary>
public interface ICategoryClient
{
    /// <summary>
    /// Gets the name of the category.
    /// </summary>
    string Name { get; }

    /// <summary>
    /// Gets the unique identifier of the category.
    /// </summary>
    int Id { get; }

    /// <summary>
    /// Gets a value indicating whether full-text search is enabled for this category.
    /// </summary>
    bool FullTextEnabled { get; }

    /// <summary>
    /// Gets a field from the category by its field number.
    /// </summary>
    /// <param name="field_number">The field number identifier of the field to retrieve.</param>
    /// <returns>The category field with the specified field number, or a default field if not found.</returns>
    CategoryField GetFieldByFieldNumber(int field_number);

    /// <summary>
    /// Gets a field from the category by its column name.
    /// </summary>
    /// <param name="column_name">The database column name of the field to retrieve.</param>
    /// <returns>The category field with the specified column name, or a default field if not found.</returns>
    CategoryField GetFieldByColumnName(string column_name);
    /// <summary>
    /// Gets a field from the category by its field index position.
    /// </summary>
    /// <param name="field_index">The zero-based index position of the field to retrieve.</param>
    /// <returns>The category field at the specified index, or a default field if the index is out of range.</returns>
    CategoryField GetFieldByIndex(int field_index);

    /// <summary>
    /// Gets all fields defined in the category.
    /// </summary>
    /// <returns>A list containing all fields in the category, ordered by their position.</returns>
    List<CategoryField> GetFields();

    /// <summary>
    /// Gets all keywords associated with a specific field in the category.
    /// </summary>
    /// <param name="field">The category field for which to retrieve keywords.</param>
    /// <returns>A list of keywords available for the specified field, or an empty list if none exist.</returns>
    List<Keyword> GetKeywords(CategoryField field);
}
