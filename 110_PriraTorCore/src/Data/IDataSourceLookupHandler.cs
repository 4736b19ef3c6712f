// Interface the code implements and calls; written from its implementors (DataSourceLookupHandler.cs).
using Microsoft.Extensions.Logging;
using PriraTor.Configuration.Models;
using PriraTor.Connectors.Sdk.Client;
using PriraTor.Connectors.Sdk.Client.Actions;
using PriraTor.Connectors.Sdk.Client.Actions.DataSource;
using PriraTor.Core.Integrations.Connectors.Commands;
using PriraTor.Placeholders;
using System;
using System.Threading;
using System.Threading.Tasks;
using PriraTor.Core.Integrations.Connectors.Commands.DataSource;

namespace PriraTor.Core.Kfis.Data;

/// <summary>
/// Data source operations, each asynchronous and taking a cancellation token.
/// </summary>
public interface IDataSourceLookupHandler
{
    /// <summary>
    /// Creates the builder for a search query and returns its result.
    /// </summary>
    Task<DataSourceQueryBuilderResult> CreateSearchQueryBuilderAsync(CancellationToken cancellation_token);
    /// <summary>
    /// Runs a lookup from the current value and a SQL query. The output parameter is optional and
    /// may be null.
    /// </summary>
    Task<DataSourceQueryLookupResult> ExecuteLookupAsync(string current_value, string sql_query, DataSourceOutputParameter? output_parameter, CancellationToken cancellation_token);
    /// <summary>
    /// Reads the columns of the named table.
    /// </summary>
    Task<DataSourceTableColumnsResult> GetTableColumnsAsync(string table_name, CancellationToken cancellation_token);
}
