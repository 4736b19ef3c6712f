/*
 * Adds the search query builder the provider returned, next to the base outcome and error.
 */
using PriraTor.Connectors.Sdk.Client.Actions.DataSource;

namespace PriraTor.Core.Integrations.Connectors.Commands.DataSource;

public class DataSourceQueryBuilderResult : ConnectorActionResult
{
    public ISearchQueryBuilder QueryBuilder { get; init; }
}
