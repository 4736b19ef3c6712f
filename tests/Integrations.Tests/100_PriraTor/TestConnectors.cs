/*
 * Minimal connectors and actions that the manifest and registrar tests find in this assembly.
 * TestClientConnector registers a sync KFI browse action and a validation action, and
 * TestServiceConnector registers one lookup action. The ids, names and documentation path here are
 * the values those tests assert. Every member returns a fixed success value and does nothing else,
 * except that FolderBrowse fills its lists with one entry so a caller can see the call arrived.
 */
using Microsoft.Extensions.DependencyInjection;
using PriraTor.Connectors.Sdk;
using PriraTor.Connectors.Sdk.Client;
using PriraTor.Connectors.Sdk.Client.Actions;
using Service = PriraTor.Connectors.Sdk.Service;

namespace Integrations.Tests._100_PriraTor;

/// <summary>A sync KFI browse action that always offers one value.</summary>
public sealed class FolderBrowse : IKfiBrowse
{
    public bool SettingDefinitions(IContext context, ISettings setting_definitions) => true;

    public ActionResult FieldReturnsHiddenData(IContext context, ISettings connection_settings, ISettings kfi_field_settings, out bool returns_hidden_data)
    {
        // Reports hidden data, matching the hidden id that ShowBrowseDialog adds next to each
        // display value.
        returns_hidden_data = true;
        return ActionResult.UserAccepted;
    }

    public ActionResult GetKfiFieldType(IContext context, ISettings connection_settings, ISettings kfi_field_settings, out KfiFieldTypes field_type)
    {
        field_type = KfiFieldTypes.SimpleList;
        return ActionResult.UserAccepted;
    }

    public ActionResult ShowBrowseDialog(IContext context, ISettings connection_settings, ISettings kfi_field_settings, List<string> display_values, List<string> hidden_values)
    {
        // Display and hidden values are added at the same position, leaving both lists one entry
        // longer.
        display_values.Add("Folder A");
        hidden_values.Add("id-a");
        return ActionResult.UserAccepted;
    }

    /// <summary>
    /// Field values are the same single pair that the browse dialog gives.
    /// </summary>
    public ActionResult GetFieldValues(IContext context, ISettings connection_settings, ISettings kfi_field_settings, List<string> display_values, List<string> hidden_values)
        => ShowBrowseDialog(context, connection_settings, kfi_field_settings, display_values, hidden_values);
}

/// <summary>
/// Validation action that accepts any values: is_valid is always true and no error is added.
/// </summary>
public sealed class AlwaysValid : IValidation
{
    public bool SettingDefinitions(IContext context, ISettings setting_definitions) => true;

    public ActionResult ValidateValues(IContext context, ISettings connection_settings, ISettings validation_settings, IEnumerable<string> values_to_validate, IList<string> validation_errors, out bool is_valid)
    {
        is_valid = true;
        return ActionResult.UserAccepted;
    }
}

/// <summary>The client connector of this test assembly.</summary>
public sealed class TestClientConnector : IConnector
{
    public string Id => "TestClient";
    public string DisplayName => "Test client";
    public string Description => "Client connector for the tests";
    public string DocumentationPath => "docs/test.html";

    /// <summary>
    /// The manifest test expects these two actions in this order. The second description has no
    /// description text, which shows up as an empty string.
    /// </summary>
    public void RegisterActions(IBasicContext context, IConnectorActions actions)
    {
        actions.RegisterType<IKfiBrowse, FolderBrowse>(() => new FolderBrowse(), new ActionDescription("BrowseFolders", "Browse Folders", "Browse for a folder."));
        actions.RegisterType<IValidation, AlwaysValid>(() => new AlwaysValid(), new ActionDescription("Valid", "Always valid"));
    }

    /// <summary>
    /// Nothing is added to the service collection.
    /// </summary>
    public ActionResult Load(IBasicContext context, IServiceCollection service_collection) => ActionResult.UserAccepted;
    public bool SettingDefinitions(IContext context, ISettings setting_definitions) => true;
    public ActionResult Heartbeat(IBasicContext context) => ActionResult.UserAccepted;
    public ActionResult Unload(IBasicContext context) => ActionResult.UserAccepted;
}

public sealed class NameLookup : Service.Actions.ILookup
{
    public bool SettingDefinitions(Service.IContext context, Service.ISettings setting_definitions) => true;

    /// <summary>
    /// Completes at once with an empty result; the settings and authorisation are not read.
    /// </summary>
    public Task<Service.Actions.Lookup.LookupValuesResult> LookupValuesAsync(Service.IContext context, Service.ISettings connection_settings, Service.Authorisation.ClientAuthorisation client_authorisation, Service.ISettings lookup_settings, CancellationToken cancellation_token)
        => Task.FromResult(new Service.Actions.Lookup.LookupValuesResult());
}

/// <summary>The service connector of this test assembly.</summary>
public sealed class TestServiceConnector : Service.IConnector
{
    public string Id => "TestService";
    public string DisplayName => "Test service";
    public string Description => "Service connector for the tests";

    /// <summary>
    /// Names is the id the manifest test expects as the service connector's first action.
    /// </summary>
    public void RegisterActions(Service.IBasicContext context, Service.IConnectorActions actions)
        => actions.RegisterType<Service.Actions.ILookup, NameLookup>(() => new NameLookup(), new ActionDescription("Names", "Look up names", "Looks up names."));

    public bool Load(Service.IBasicContext context, IServiceCollection service_collection) => true;
    public bool SettingDefinitions(Service.IContext context, Service.ISettings setting_definitions) => true;
    /// <summary>
    /// Returns false and leaves the authorisation parameters untouched.
    /// </summary>
    public bool InteractiveAuthorisationParameters(Service.IContext context, Service.ISettings connection_settings, Service.Authorisation.InteractiveAuthorisationParameters authorisation_parameters) => false;
    /// <summary>
    /// Returns a default-constructed result without checking anything.
    /// </summary>
    public Service.ActionResult CheckUserAuth(Service.IContext context, Service.ISettings connection_settings, Service.Authorisation.ClientAuthorisation client_authorisation) => new Service.ActionResult();
    public bool Heartbeat(Service.IBasicContext context) => true;
    public bool Unload(Service.IBasicContext context) => true;
}
