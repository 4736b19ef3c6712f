namespace PriraTor.Connectors.IxlevanAuthority.Library
{
  /// <summary>
  /// Selects the client implementation; the numeric values are kept explicit.
  /// </summary>
  public enum ConnectionType
  {
    ActiveX_605 = 0x0,
    DotNet_610  = 0x1,
  }

  /// <summary>
  /// Client for the Authority system. Initialise must succeed before the query methods are used.
  /// </summary>
  public interface IAuthorityClient
  {
    /// <summary>
    /// Gets the user name of the currently logged in Authority user.
    /// </summary>
    string UserName { get; }

    /// <summary>
    /// Gets the servername of the current Authority connection.
    /// </summary>
    string ServerName { get; }

    /// <summary>
    /// Gets the client version of this library.
    /// </summary>
    string ClientVersion { get; }

    /// <summary>
    /// Gets a value indicating whether the user is connected.
    /// </summary>
    bool Connected { get; }

    /// <summary>
    /// Should be called afer client created.
    /// </summary>
    bool Initialise(out string error_message);

    /// <summary>
    /// Executes a SMSQL expression against the Authority database.
    /// </summary>
    /// <param name="lookup_query">The SMSQL expression, enclosed in double quotes ("").</param>
    /// <param name="data_field">The data field to update.</param>
    /// <param name="data_value">Filled by called with the data value.</param>
    /// <param name="error_message">Filled by the called with the error message (if execution fails).</param>
    /// <returns>Returns <code>True</code> if the expression was executed, else <code>False</code>.</returns>
    bool GetModuleData(string lookup_query, string data_field, out string data_value, out string error_message);

    /// <summary>
    /// Opens the relevent Authority module and displays data.
    /// </summary>
    /// <param name="prog_alias">The relevent Authority module as an ID.</param>
    /// <param name="data_field">The XML data to display when the program is opened.</param>
    /// <param name="data_value">Not implemented.</param>
    /// <param name="description">Not implemented.</param>
    bool ShowModuleXml(string prog_alias, string data_field, string description_format, out string data_value, out string description);
  }
}
