namespace PriraTor.Connectors.Microsoft.Office365.Outlook.ApiLibrary.Search;

/// <summary>
/// The types of search operators available when searching for specific records.
/// Different searches have different support for which operators
/// are available, so consumers should use the <see cref="Descriptors.Office365SearchDescriptor" />
/// class to determine what operators are available.
/// </summary>
public enum SearchOperatorTypes
{
    /// <summary>
    /// Field value equals the query
    /// </summary>
    Equals,
    /// <summary>
    /// Field value does not equal the query
    /// </summary>
    NotEquals,
    /// <summary>
    /// Field value is less than the query
    /// </summary>
    LessThan,
    /// <summary>
    /// Field value is less than or equal to the query
    /// </summary>
    LessThanOrEquals,
    /// <summary>
    /// Field value is greater than the query
    /// </summary>
    GreaterThan,
    /// <summary>
    /// Field value is greater than or equal to the query
    /// </summary>
    GreaterThanOrEquals,
    /// <summary>
    /// Field value contains the query
    /// </summary>
    Contains,
    /// <summary>
    /// Field value does not contain the query
    /// </summary>
    NotContains,
    /// <summary>
    /// Field value starts with the query
    /// </summary>
    StartsWith,
    /// <summary>
    /// Field value does not start with the query
    /// </summary>
    NotStartsWith,
    /// <summary>
    /// Field value ends with the query
    /// </summary>
    EndsWith,
    /// <summary>
    /// Field value does not end with the query
    /// </summary>
    NotEndsWith
}
