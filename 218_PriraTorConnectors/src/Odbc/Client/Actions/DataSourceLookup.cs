// Missing from the shipped part: the ODBC connector's data source lookup (the Connector registers it as the
// "QueryRows" action), written from the SDK's IDataSourceLookup and the connector's own ODBC helpers: the table's
// columns, a query builder quoting names the data source's way, and the lookup query run on the connection.
using System.Data;
using System.Data.Odbc;
using Microsoft.Extensions.Logging;
using PriraTor.Connectors.Odbc.Data;
using PriraTor.Connectors.Odbc.Data.Windows.Odbc;
using PriraTor.Connectors.Sdk.Client;
using PriraTor.Connectors.Sdk.Client.Actions;
using PriraTor.Connectors.Sdk.Client.Actions.DataSource;

namespace PriraTor.Connectors.Odbc.Client.Actions;

/// <summary>
/// Answers the data source lookup calls on an ODBC connection: the columns of a table, a query
/// builder that quotes names, and running a lookup query. Each call opens its own connection and
/// disposes it before returning.
/// </summary>
internal sealed class DataSourceLookup : IDataSourceLookup
{
    private readonly IOdbcConnectionFactory _connectionFactory;

    public DataSourceLookup(IOdbcConnectionFactory connection_factory) => _connectionFactory = connection_factory;

    /// <summary>
    /// Adds no settings of its own and reports success.
    /// </summary>
    public bool SettingDefinitions(IContext context, ISettings setting_definitions) => true;

    /// <summary>
    /// Runs synchronously and returns a completed task; failures, including exceptions, come back
    /// as an Error result rather than as a throw.
    /// </summary>
    public Task<TableColumnsResult> GetTableColumnsAsync(IContext context, ISettings connection_settings, ISettings lookup_settings, string table_name, CancellationToken cancellation_token)
    {
        try
        {
            using var connection = Open(context, connection_settings, out var error_message);
            if (connection is null)
                return Task.FromResult(TableColumnsResult.Error(error_message));

            // The cast needs the wrapped connection to be an OdbcConnection.
            using var formatter = new OdbcSqlIdentifierFormatter((OdbcConnection)connection.Connection);
            // No rows are read: the empty result still carries the table's columns.
            table_name = new SqlNameFormatter(context.Logger).FormatUserSqlObjectName(formatter, connection.Connection, table_name);
            using var result = connection.ExecuteQuery("select * from " + table_name + " where 0 = 1");
            // The columns are copied into an array, so they stay usable after the result and the
            // connection are disposed.
            return Task.FromResult(result.Succeeded
                ? TableColumnsResult.Success(result.DataTable.Columns.Cast<DataColumn>().ToArray())
                : TableColumnsResult.Error(result.ErrorMessage ?? string.Empty));
        }
        catch (Exception e)
        {
            context.Logger.LogError("{ex}", e);
            return Task.FromResult(TableColumnsResult.Error(e.Message));
        }
    }

    public Task<CreateSearchQueryBuilderResult> CreateSearchQueryBuilderAsync(IContext context, ISettings connection_settings, ISettings lookup_settings, CancellationToken cancellation_token)
    {
        try
        {
            using var connection = Open(context, connection_settings, out var error_message);
            if (connection is null)
                return Task.FromResult(CreateSearchQueryBuilderResult.Error(error_message));

            using var formatter = new OdbcSqlIdentifierFormatter((OdbcConnection)connection.Connection);
            // The quoting is read from the data source now, so the builder outlives the connection.
            var quote = formatter.Quote("x");
            // The prefix is the text before the first x and the suffix the text after it: "[x]"
            // gives "[" and "]", and an unquoted "x" gives empty strings on both sides.
            return Task.FromResult(CreateSearchQueryBuilderResult.Success(new SearchQueryBuilder(quote[..quote.IndexOf('x')], quote[(quote.IndexOf('x') + 1)..])));
        }
        catch (Exception e)
        {
            context.Logger.LogError("{ex}", e);
            return Task.FromResult(CreateSearchQueryBuilderResult.Error(e.Message));
        }
    }

    public Task<DataSourceQueryResult> ExecuteLookupAsync(IContext context, ISettings connection_settings, ISettings lookup_settings, string current_value, string query, DataSourceOutputParameter output_parameter, CancellationToken cancellation_token)
    {
        try
        {
            using var connection = Open(context, connection_settings, out var error_message);
            if (connection is null)
                return Task.FromResult(DataSourceQueryResult.Error(error_message));

            // The query text is run as given, and the whole data table is returned on success.
            var result = connection.ExecuteQuery(query);
            return Task.FromResult(result.Succeeded
                ? DataSourceQueryResult.Success(result.DataTable)
                : DataSourceQueryResult.Error(result.ErrorMessage ?? string.Empty));
        }
        catch (Exception e)
        {
            context.Logger.LogError("{ex}", e);
            return Task.FromResult(DataSourceQueryResult.Error(e.Message));
        }
    }

    /// <summary>
    /// A null connection from the factory makes this return null, and each caller turns that into
    /// an Error result carrying error_message; callers dispose the returned wrapper through their
    /// using.
    /// </summary>
    private DbConnectionUtil? Open(IContext context, ISettings connection_settings, out string error_message)
    {
        var open_connection = _connectionFactory.OpenConnection(context, connection_settings);
        error_message = open_connection.connection_string ?? "Unable to open the ODBC connection";
        return open_connection.connection is null ? null : new DbConnectionUtil(context.Logger, OdbcFactory.Instance, open_connection.connection);
    }

    /// <summary>
    /// Wraps a name in the stored quotes, so with "[" and "]" the name Orders becomes "[Orders]";
    /// the row-limiting keyword is always Limit.
    /// </summary>
    private sealed class SearchQueryBuilder(string quote_prefix, string quote_suffix) : ISearchQueryBuilder
    {
        public string QuoteTableName(string table_name) => quote_prefix + table_name + quote_suffix;

        public string QuoteColumnName(string column_name) => quote_prefix + column_name + quote_suffix;

        public RowLimitingKeywords RowLimitingKeyword => RowLimitingKeywords.Limit;
    }
}
