using MediatR;

using PriraTor.WebApps.Administration.API.Models.Integrations.BRILELIN;

namespace PriraTor.WebApps.Administration.API.Requests.Integrations.BRILELIN;

/// <summary>
/// Retuns the upload template fields for this instance's selected action.
/// </summary>
public class GetIntegrationUploadCustomTemplate : IRequest<GetCustomTemplateResponse>
{
    /// <summary>
    /// Gets the specified Integration's id.
    /// </summary>
    /// <value>
    /// The unique identifier.
    /// </value>
    public string IntegrationId { get; }

    /// <summary>
    /// Gets the action identifier.
    /// </summary>
    /// <value>
    /// The action unique identifier.
    /// </value>
    public string ActionId { get; }

    /// <summary>
    /// Gets the selected built in settings.
    /// </summary>
    /// <value>
    /// The built in settings.
    /// </value>
    public IntegrationSettingModel[] BuiltInSettings { get; }

    /// <summary>
    /// The handler parses integrationId as a Guid when a session exists, and projects
    /// builtInSettings into upload fields, so it must not be null.
    /// </summary>
    public GetIntegrationUploadCustomTemplate(string integrationId, string actionId, IntegrationSettingModel[] builtInSettings)
    {
        IntegrationId = integrationId;
        ActionId = actionId;
        BuiltInSettings = builtInSettings;
    }
}
