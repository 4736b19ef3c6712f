/*
 * Formats one key=value pair through a reused OdbcConnectionStringBuilder and clears it in finally
 * after every call, so each result holds only that pair.
 */
using System.Data.Common;
using System.Data.Odbc;
using System.Text.RegularExpressions;

namespace PriraTor.Connectors.Odbc.Data.Windows.Odbc
{
    internal class OdbcConnectionStringValueBuilder
    {
        public string Build(string key_name, string value)
        {
            try
            {
                // A value with braces but no semicolon gets a semicolon appended before it is
                // stored. The regex then turns a final ;} into }, dropping that added semicolon.
                if (value != null && (value.Contains("{") || value.Contains("}")) && !value.Contains(";"))
                {
                    _builder[key_name] = value + ";";
                    return Regex.Replace(_builder.ConnectionString, ";}$", "}");
                }
                else
                {
                    _builder[key_name] = value;
                    return _builder.ConnectionString;
                }
            }
            finally
            {
                _builder.Clear();
            }
        }

        readonly OdbcConnectionStringBuilder _builder = new OdbcConnectionStringBuilder();
    }
}
