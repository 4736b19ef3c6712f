namespace PriraTor.Connectors.Odbc.Data;

/// <summary>
/// SQL Identifier formatter which may differ for each ODBC driver
/// </summary>
internal interface ISqlIdentifierFormatter
{
    /// <summary>
    /// Enclose the specified unquoted identifier for this ODBC driver
    /// </summary>
    /// <param name="unquoted_identifier"></param>
    /// <returns></returns>
    string Quote(string unquoted_identifier);

    /// <summary>
    /// Remove quotes from drivers
    /// </summary>
    /// <param name="quoted_identifier"></param>
    /// <returns></returns>
    string Unquote(string quoted_identifier);
}
