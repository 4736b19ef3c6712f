using System.Data.Odbc;
using System.Text.RegularExpressions;

namespace PriraTor.Data.Windows.Odbc;

/// <summary>
/// Helper class for generating Odbc connection strings.
/// This class handles the scenario where a dsn or password contains a '}' character that is not the last
/// character in the string, or if it contains more than one possible matching pairs.
/// </summary>
internal class OdbcConnectionStringValueBuilder
{
    /// <summary>
    /// One builder is reused and cleared after every Build call, so an instance must not be shared
    /// across threads.
    /// </summary>
    readonly OdbcConnectionStringBuilder _builder = new();

    /// <summary>
    /// Initializes a new instance of OdbcConnectionStringValueBuilder
    /// </summary>
    public OdbcConnectionStringValueBuilder()
    {
    }

    /// <summary>
    /// Builds an Odbc connection string
    /// </summary>
    /// <param name="key_name"></param>
    /// <param name="value"></param>
    /// <returns></returns>
    public string Build(string key_name, string? value)
    {
        try
        {
            // A null value skips the brace handling and is passed straight to the indexer.
            if (value != null)
            {
                // Values without braces need no special handling.
                if (value.Contains('{') || value.Contains('}'))
                {
                    // neither '{' nor '}' can be the first character
                    // so just let the builder add the key value pair

                    if (!value.Contains(';'))
                    {
                        // add semicolon to value in order to ensure last character is not '}'
                        // thus '}' will be doubled and the builder will then treat it as a literal '}'

                        _builder[key_name] = value + ";";

                        // We must remove the semicolon we added or it will count as part of the password
                        return Regex.Replace(_builder.ConnectionString, ";}$", "}");
                    }
                }
            }

            // Plain values, and values that already contain ';', are escaped by the builder alone.
            _builder[key_name] = value;
            return _builder.ConnectionString;
        }
        finally
        {
            // Clearing should remove the overridden indexer
            _builder.Clear();
        }
    }
}
