/*
 * Adds no members and only fixes the request type for the query builder handler.
 */
namespace PriraTor.Core.Integrations.Connectors.Commands.DataSource;

internal record DataSourceQueryBuilderRequest : ConnectorActionRequest;
