using PriraTor.IntegrationServices.Client;

namespace PriraTor.WebApps.Integrations.Authentication;

/// <summary>
/// Unlike the other results, InteractiveAuthorisationRequired and Errors are optional here. Errors
/// is null when not set.
/// </summary>
public class CheckUserAuthResult
{
    /// <summary>
    /// Gets the status of the request.
    /// </summary>
    public required PriraTor.IntegrationServices.Client.StatusCode StatusCode { get; init; }

    /// <summary>
    /// Determines if the user's authorisation is bad (null or expired) because interactive authorisation is required (such as through OAuth2 facilities).
    /// </summary>
    public bool InteractiveAuthorisationRequired { get; init; }

    /// <summary>
    /// Gets the list of errors in the case of an ERROR result.
    /// </summary>
    public IEnumerable<string> Errors { get; init; }
}
