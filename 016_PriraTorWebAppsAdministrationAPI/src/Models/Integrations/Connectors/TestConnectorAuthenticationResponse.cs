namespace PriraTor.WebApps.Administration.API.Models.Integrations.Connectors;

/// <summary>
/// Response model for dedicated connector authentication testing endpoints.
/// </summary>
public class TestConnectorAuthenticationResponse
{
    /// <summary>
    /// Holds the failure message; expected to be null when the test succeeds.
    /// </summary>
    public string? ErrorMessage { get; set; }

    public bool Success { get; set; }

    /// <summary>
    /// True when the connector needs an OAuth sign-in before authentication can be tested.
    /// </summary>
    public bool RequiresOauth { get; set; }
}
