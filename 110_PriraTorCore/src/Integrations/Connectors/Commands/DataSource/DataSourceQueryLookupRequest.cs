/*
 * Extends the common request with lookup inputs. CurrentValue and SqlQuery must be set, while
 * OutputParameter may be left at its default.
 */
using PriraTor.Connectors.Sdk.Client.Actions.DataSource;

namespace PriraTor.Core.Integrations.Connectors.Commands.DataSource;

internal record DataSourceQueryLookupRequest : ConnectorActionRequest
{
    public required string                                  CurrentValue    { get; init; }
    public required string                                  SqlQuery        { get; init; }
    public          DataSourceOutputParameter OutputParameter { get; init; }
}
