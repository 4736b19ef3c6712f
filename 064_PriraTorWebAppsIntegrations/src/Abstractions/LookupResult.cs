/*
 * Values is settable and nullable, unlike the init-only required status, auth flag and errors.
 */
using PriraTor.IntegrationServices.Client;

namespace PriraTor.WebApps.Integrations.Abstractions;


public sealed class LookupResult
{
    public IEnumerable<LookupItem>? Values { get; set; }
    
    public required StatusCode StatusCode { get; init; }

    public required bool InteractiveAuthorisationRequired { get; init; }

    public required IEnumerable<string> Errors { get; init; }
}
