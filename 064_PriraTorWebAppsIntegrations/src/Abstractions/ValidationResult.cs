/*
 * Here Succeeded is stored separately from StatusCode, so a producer must keep the two consistent.
 */
using PriraTor.IntegrationServices.Client;

namespace PriraTor.WebApps.Integrations.Abstractions;

public class ValidationResult
{
    public required bool Succeeded { get; init; }
    public required StatusCode StatusCode { get; init; }

    public required bool InteractiveAuthorisationRequired { get; init; }

    public required IReadOnlyList<string> Errors { get; init; }
}
