/*
 * Lookup values result returning the display and hidden value lists after the provider call.
 */
using System.Collections.Generic;

namespace PriraTor.Core.Integrations.Connectors.Commands;

class KfiLookupValuesResult : ConnectorActionResult
{
    public IReadOnlyList<string> DisplayValues { get; init; }

    public IReadOnlyList<string> HiddenValues { get; init; }
}
