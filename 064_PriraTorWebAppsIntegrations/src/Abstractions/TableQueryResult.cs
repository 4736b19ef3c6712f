/*
 * Succeeded is computed from StatusCode on each read, so it can never disagree with the stored
 * status.
 */
using PriraTor.IntegrationServices.Client;

namespace PriraTor.WebApps.Integrations.Abstractions;

public sealed class TableQueryResult
{
    public bool Succeeded => StatusCode == StatusCode.SUCCESS;
    
    public required StatusCode StatusCode { get; init; }

    public required bool InteractiveAuthorisationRequired { get; init; }

    public required IReadOnlyList<string> Errors { get; init; }
    
    public required IReadOnlyList<TableQueryResultRow> Rows { get; init; }
}
