namespace PriraTor.Connectors.Microsoft.Office365.Outlook.ApiLibrary.Search;

/// <summary>
/// The available data types that can be assigned to custom fields where they are
/// mapped to Office 365 entities or attributes.
/// The type determines which search operators are available and the
/// data type of the value in an index field result.
/// </summary>
public enum FieldDataTypes
{
    /// <summary>
    /// Text data
    /// </summary>
    String,
    /// <summary>
    /// Yes/No
    /// </summary>
    Boolean,
    /// <summary>
    /// Numeric data
    /// </summary>
    Number
}
