namespace PriraTor.Connectors.Sdk.Client.Actions.DataSource
{
    /// <summary>
    /// Values are fixed integers, so they stay stable if stored in saved settings.
    /// </summary>
    public enum RowLimitingKeywords
    {
        Limit = 0,
        Top = 1
    }


    /// <summary>
    /// Quoting depends on the data source, so callers must build queries through these methods.
    /// </summary>
    public interface ISearchQueryBuilder : System.IDisposable
    {
        // A builder holds nothing to free unless it says so; the search form disposes each one it is handed.
        void System.IDisposable.Dispose()
        {
        }

        string QuoteTableName( string table_name );

        string QuoteColumnName( string column_name );

        RowLimitingKeywords RowLimitingKeyword { get; }
    }
}
