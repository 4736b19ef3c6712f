namespace PriraTor.Connectors.Odbc.Text.Placeholders
{
    /// <summary>
    /// Escape characters for within PlaceholderSource such as
    /// {{DataSource:DirectSql:My_Table_Name:1:MY_COLUMN}} and
    /// {{DataSource:IndexRecord:My_Table_Name:1:MY_COLUMN}}
    /// </summary>
    internal class PlaceholderEscapes
    {
        // Single-quote (') characters within a PlaceholderSource must be doubled, e.g.:
        // {{DataSource:DirectSql:My_Table_Name:1:MY_COLUMN('''TEST_VALUE_IN_SINGLE_QUOTES''')}}
        public static string SingleQuotes(string result)
        {
            // Null input returns null. For example, "it's" becomes "it''s".
            return result?.Replace("'", "''");
        }
    }
}
