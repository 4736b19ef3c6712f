/*
 * Runs a table query through the base ExecuteAsync and flattens the connector's DataTable into
 * rows that map column names to cell values. Status, errors and the authorisation flag are carried
 * alongside.
 */
using System.Data;
using PriraTor.WebApps.Connectors.Sdk.Actions;
using PriraTor.WebApps.Integrations.Abstractions;
using IntegrationClient = PriraTor.IntegrationServices.Client;

namespace PriraTor.WebApps.Connectors.Actions;

/// <summary>
/// Runs one table query of a connector instance; each row comes back as its column values by
/// column name.
/// </summary>
internal class TableQueryActionProvider : ConnectorActionProvider<ITableQuery>, IIntegrationTableQueryActionProvider
{
    public TableQueryActionProvider(ConnectorInstance instance, ConnectorExecutor executor, ITableQuery provider, IntegrationOptions? options, SettingValueMapper settingValueMapper)
        : base(instance, executor, provider, options, settingValueMapper)
    {
    }

    /// <summary>
    /// Definitions are produced synchronously and returned as a completed task.
    /// </summary>
    public Task<IEnumerable<IntegrationClient.Setting>> SettingsDefinitions(CancellationToken cancellationToken)
        => Task.FromResult<IEnumerable<IntegrationClient.Setting>>(GetSettingsDefinitions());

    public Task<Integrations.Abstractions.TableQueryResult> ExecuteQuery(IDictionary<string, string> querySettings, CancellationToken cancellationToken)
    {
        return ExecuteAsync(querySettings, async (context, connectionSettings, clientAuthorisation, settings) =>
        {
            var result = await Provider.ExecuteQueryAsync(context, connectionSettings, clientAuthorisation, settings, cancellationToken);
            // Each row becomes a dictionary keyed by column name: columns Id and Name with a row
            // (1, "a") give {Id: 1, Name: "a"}. Empty cells come through as DBNull.Value, not
            // null. A null Table leaves rows null, which becomes an empty list below.
            var rows = result.Table?.Rows.Cast<DataRow>()
                .Select(row => new TableQueryResultRow
                {
                    Properties = result.Table.Columns.Cast<DataColumn>().ToDictionary(column => column.ColumnName, column => row[column])
                })
                .ToList();
            return new Integrations.Abstractions.TableQueryResult
            {
                StatusCode = StatusCodeMapper.Map(result.Status),
                InteractiveAuthorisationRequired = result.InteractiveAuthorisationRequired,
                Errors = Errors(result),
                Rows = rows ?? []
            };
        });
    }
}
