/*
 * Runs the three data source operations (building a search query, looking up a value, listing
 * table columns) as connector actions for one configured data source. Each method fills a request
 * with the same connection and action details from the settings, plus its own operation inputs. It
 * then pairs a new operation-specific handler with an executor from the shared executor factory
 * and awaits it. Any exception is logged and turned into a Failed result instead of being thrown.
 */
using PriraTor.Core.Integrations.Connectors.Commands.DataSource;
namespace PriraTor.Core.Integrations.Connectors
{
  using System;
  using System.Threading;
  using System.Threading.Tasks;
  using Microsoft.Extensions.Logging;
  using PriraTor.Configuration.Models;
  using PriraTor.Placeholders;
  using PriraTor.Connectors.Sdk.Client;
  using PriraTor.Connectors.Sdk.Client.Actions;
  using PriraTor.Connectors.Sdk.Client.Actions.DataSource;
  using PriraTor.Core.Integrations.Connectors.Commands;
  using PriraTor.Core.Kfis.Data;

  /// <summary>
  /// Bridges legacy data source with new single-process connector architecture.
  /// </summary>
  internal class DataSourceLookupHandler : IDataSourceLookupHandler
  {
    
    /// <summary>
    /// Shared with every handler built by the same factory; used once per call to get an executor
    /// typed for that call's request and result.
    /// </summary>
    private readonly ConnectorActionExecutorFactory _connectorActionExecutorFactory;
    /// <summary>
    /// Supplies the connector id, profile reference, action id and both settings collections copied
    /// into every request.
    /// </summary>
    private readonly DataSourceConnectionSettings _dataSourceSettings;
    private readonly PlaceholderReplacer _placeholderReplace;
    private readonly ConnectorUIContext _uiContext;
    private readonly ILogger _logger;

    public DataSourceLookupHandler(ConnectorActionExecutorFactory connector_action_executor_factory, DataSourceConnectionSettings data_source_settings, PlaceholderReplacer placeholder_replacer, ConnectorUIContext ui_context, ILogger logger)
    {
      _connectorActionExecutorFactory = connector_action_executor_factory;
      _dataSourceSettings = data_source_settings;
      _placeholderReplace = placeholder_replacer;
      _uiContext = ui_context;
      _logger = logger;
    }

    /// <summary>
    /// Asks the connector for a query builder; only the common request fields are sent.
    /// </summary>
    public async Task<DataSourceQueryBuilderResult> CreateSearchQueryBuilderAsync(CancellationToken cancellation_token)
    {
      try
      {
        // LocalConnectionId stays null, so the connection comes from the profile reference and
        // settings stores. Fresh settings stores wrap the configured settings on every call.
        var request = new DataSourceQueryBuilderRequest
        {
          ConnectorId = _dataSourceSettings.ConnectorId,
          ConnectionProfileReference = _dataSourceSettings.ConnectionProfileReference,
          LocalConnectionId = null,
          LocalConnectionSettingsStore = new ConnectorSettingsStore(_dataSourceSettings.ConnectionSettings, _logger),
          ActionId = _dataSourceSettings.ConnectorActionId,
          ActionSettingsStore = new ConnectorSettingsStore(_dataSourceSettings.ActionSettings, _logger),
          PlaceholderReplacer = _placeholderReplace,
          UIContext = _uiContext,
        };

        var handler = new DataSourceQueryBuilderHandler();
        // The executor is typed by the lookup interface, this request type and its result type;
        // the handler carries the operation-specific logic.
        return await _connectorActionExecutorFactory.Create<IDataSourceLookup, DataSourceQueryBuilderRequest, DataSourceQueryBuilderResult>(handler).ExecuteAsync(request, cancellation_token);
      }
      catch (Exception ex)
      {
        // Cancellation also lands here, since OperationCanceledException derives from Exception,
        // and is reported as a Failed result.
        _logger.LogError("{ex}", ex);
        // The error message names the method so callers can tell which of the three operations
        // failed.
        return new DataSourceQueryBuilderResult { Result = ActionProviderResult.Failed, ErrorMessage = "CreateSearchQueryBuilderAsync() Ex: " + ex.Message };
      }


    }

    /// <summary>
    /// current_value and sql_query go into the request unchanged; a null output_parameter is passed
    /// through as-is.
    /// </summary>
    public async Task<DataSourceQueryLookupResult> ExecuteLookupAsync(string current_value, string sql_query, DataSourceOutputParameter? output_parameter, CancellationToken cancellation_token)
    {
      try
      {
        var request = new DataSourceQueryLookupRequest
        {
          ConnectorId = _dataSourceSettings.ConnectorId,
          ConnectionProfileReference = _dataSourceSettings.ConnectionProfileReference,
          LocalConnectionId = null,
          LocalConnectionSettingsStore = new ConnectorSettingsStore(_dataSourceSettings.ConnectionSettings, _logger),
          ActionId = _dataSourceSettings.ConnectorActionId,
          ActionSettingsStore = new ConnectorSettingsStore(_dataSourceSettings.ActionSettings, _logger),
          PlaceholderReplacer = _placeholderReplace,
          UIContext = _uiContext,

          CurrentValue = current_value,
          OutputParameter = output_parameter,
          SqlQuery = sql_query,
        };

        // A new handler per call, so no state carries over between lookups.
        var handler = new DataSourceQueryLookupHandler();
        return await _connectorActionExecutorFactory.Create<IDataSourceLookup, DataSourceQueryLookupRequest, DataSourceQueryLookupResult>(handler).ExecuteAsync(request, cancellation_token);
      }
      catch (Exception ex)
      {
        _logger.LogError("{ex}", ex);
        // Same failure shape as the other two methods, with this method's name in the message.
        return new DataSourceQueryLookupResult { Result = ActionProviderResult.Failed, ErrorMessage = "ExecuteLookupAsync() Ex: " + ex.Message };
      }
    }

    /// <summary>
    /// Asks the connector for the columns of table_name, which is passed through without checks.
    /// </summary>
    public async Task<DataSourceTableColumnsResult> GetTableColumnsAsync(string table_name, CancellationToken cancellation_token)
    {
      try
      {

        // Apart from TableName, this request carries the same common fields as the other two.
        var request = new DataSourceTableColumnsRequest
        {
          ConnectorId = _dataSourceSettings.ConnectorId,
          ConnectionProfileReference = _dataSourceSettings.ConnectionProfileReference,
          LocalConnectionId = null,
          LocalConnectionSettingsStore = new ConnectorSettingsStore(_dataSourceSettings.ConnectionSettings, _logger),
          ActionId = _dataSourceSettings.ConnectorActionId,
          ActionSettingsStore = new ConnectorSettingsStore(_dataSourceSettings.ActionSettings, _logger),
          PlaceholderReplacer = _placeholderReplace,
          UIContext = _uiContext,

          TableName = table_name,
        };

        var handler = new DataSourceTableColumnsHandler();
        return await _connectorActionExecutorFactory.Create<IDataSourceLookup, DataSourceTableColumnsRequest, DataSourceTableColumnsResult>(handler).ExecuteAsync(request, cancellation_token);
      }
      catch (Exception ex)
      {
        _logger.LogError("{ex}", ex);
        // A failure gives a Failed result with the message rather than an empty column list.
        return new DataSourceTableColumnsResult { Result = ActionProviderResult.Failed, ErrorMessage = "GetTableColumnsAsync() Ex: " + ex.Message };
      }
    }
  }
}
