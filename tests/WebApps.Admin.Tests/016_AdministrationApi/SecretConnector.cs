using Microsoft.Extensions.DependencyInjection;
using PriraTor.WebApps.Connectors.Sdk;
using PriraTor.WebApps.Connectors.Sdk.Authorisation;

namespace WebApps.Admin.Tests.AdministrationApi;

/// <summary>
/// The connector plug-in the connector instance tests load: the web app loads it from the connectors folder
/// (this test assembly, through its folder) into its own load context. Its connection settings are a user
/// name and a password; it offers no actions.
/// </summary>
public class SecretConnector : IConnector
{
    public string Id => "test-secret";
    public string DisplayName => "Secret";
    public string Description => "Signs in with a user name and password";

    public void RegisterActions(IContext context, IConnectorActions actions)
    {
    }

    public bool Load(IContext context, IServiceCollection services) => true;

    public bool SettingDefinitions(IContext context, ISettings settingDefinitions)
        => settingDefinitions.AddTextSetting("UserName", "User name", "Who signs in")
           && settingDefinitions.AddPasswordSetting("Password", "Password", "The user's password", "");

    public bool InteractiveAuthorisationParameters(IContext context, ISettings connectionSettings, InteractiveAuthorisationParameters authorisationParameters) => true;

    public Task<ActionResult> CheckUserAuthAsync(IContext context, ISettings connectionSettings, ClientAuthorisation clientAuthorisation, CancellationToken cancellationToken)
        => Task.FromResult(new ActionResult(StatusCodes.Ok));

    public bool Heartbeat(IContext context) => true;

    public bool Unload(IContext context) => true;
}
