/*
 * Hidden-data check result; ReturnsHiddenData is set only on success.
 */
using PriraTor.Core.Extensions;

namespace PriraTor.Core.Integrations.Connectors.Commands;

class KfiBrowseReturnsHiddenDataResult : ConnectorActionResult
{
    public bool ReturnsHiddenData { get; init; }
}
