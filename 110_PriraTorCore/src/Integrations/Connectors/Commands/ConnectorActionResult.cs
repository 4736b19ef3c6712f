/*
 * Base outcome returned by every handler. ErrorMessage starts as an empty string.
 */
using PriraTor.Connectors.Sdk.Client;

namespace PriraTor.Core.Integrations.Connectors.Commands;

public class ConnectorActionResult
{
    public ActionProviderResult Result       { get; init; }
    public string               ErrorMessage { get; init; } = string.Empty;
}
