/*
 * Creates data source lookup handlers that share one executor factory, placeholder replacer, UI
 * context and logger, and differ only in the data source settings given per call.
 */
namespace PriraTor.Core.Integrations.Connectors
{
  using Microsoft.Extensions.Logging;
  using PriraTor.Configuration.Models;
  using PriraTor.Core.Data;
  using PriraTor.Core.Integrations.Connectors.Commands;
  using PriraTor.Core.Kfis.Data;
  using PriraTor.Placeholders;

  public class DataSourceLookupHandlerFactory : IDataSourceLookupHandlerFactory
  {
    private readonly ConnectorActionExecutorFactory _connectorActionExecutorFactory;
    private readonly PlaceholderReplacer _placeholderReplacer;
    private readonly ConnectorUIContext _uiContext;
    private readonly ILogger _logger;

    public DataSourceLookupHandlerFactory(ConnectorActionExecutorFactory connector_action_executor_factory, PlaceholderReplacer placeholder_replacer, ConnectorUIContext ui_context, ILogger logger)
    {
      _connectorActionExecutorFactory = connector_action_executor_factory;
      _placeholderReplacer = placeholder_replacer;
      _uiContext = ui_context;
      _logger = logger;
    }

    /// <summary>
    /// Each call returns a new handler bound to data_source; nothing is cached, so later calls with
    /// the same settings get separate instances.
    /// </summary>
    public IDataSourceLookupHandler Create(DataSourceConnectionSettings data_source)
    {
      return new DataSourceLookupHandler(_connectorActionExecutorFactory, data_source, _placeholderReplacer, _uiContext, _logger);
    }
  }
}
