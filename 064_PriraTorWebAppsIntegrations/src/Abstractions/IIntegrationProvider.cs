using PriraTor.WebApps.Integrations.Authentication;

namespace PriraTor.WebApps.Integrations.Abstractions;

/// <summary>
/// Defines a common interface for ExternalIntegration services to work with PriraTor Web.
/// </summary>
public interface IIntegrationProvider
{
    /// <summary>
    /// An ID that is unique to an instance of the Integration, allowing consumers to determine if the session belongs to a particular integration.
    /// </summary>
    Guid InstanceId { get; }

    /// <summary>
    /// Gets the name of the Integration.
    /// </summary>
    string Name { get; }

    /// <summary>
    /// Gets the type id of the Integration.
    /// </summary>
    string TypeId { get; }
    
    /// <summary>
    /// Each action collection is a non-nullable property, so a provider supplies all six even for
    /// kinds it offers no actions in.
    /// </summary>
    IIntegrationBrowseActionProviderCollection BrowseActions { get; }

    /// <summary>
    /// Gets the action executor if the action is supported.
    /// </summary>
    IIntegrationLookupActionProviderCollection LookupActions { get; }

    /// <summary>
    /// Gets the action executor if the action is supported.
    /// </summary>
    IIntegrationSearchActionProviderCollection SearchActions { get; }

    /// <summary>
    /// Gets the action executor if the action is supported.
    /// </summary>
    IIntegrationUploadActionProviderCollection UploadActions { get; }

    /// <summary>
    /// Gets the actions provided by this model.
    /// </summary>
    IIntegrationValidationActionProviderCollection ValidationActions { get; }

    /// <summary>
    /// Gets the actions provided by this model.
    /// </summary>
    IIntegrationTableQueryActionProviderCollection TableQueryActions { get; }

    /// <summary>
    /// Checks the client's authorisation and reports whether interactive authorisation is required and supported (the client will have to perform authorisation using <see cref="GetInteractiveAuthorisationParameters"/>, including challenge/response <see cref="InteractiveAuthenticationTypes"/> authorisation).
    /// </summary>
    /// <returns>The result of the authorisation check.</returns>
    Task<CheckUserAuthResult> CheckUserAuth(IntegrationOptions options, CancellationToken cancellationToken);

    /// <summary>
    /// Called to get the client's interactive authorisation parameters.
    /// </summary>
    /// <remarks>
    /// When interactive authorisation is supported and required (see <see cref="CheckUserAuth"/>), this will be called to obtain the challenge parameters...
    /// </remarks>
    Task<InteractiveAuthenticationOptions?> GetInteractiveAuthorisationParameters(IntegrationOptions options, CancellationToken cancellationToken);
}
