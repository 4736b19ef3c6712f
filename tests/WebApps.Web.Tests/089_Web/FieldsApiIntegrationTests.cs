/*
 * Makes a connector plug-in and an external-API endpoint instance available to the running app. It
 * builds forms pages on them through the administration API, then calls the fields API's session
 * check, connector validation and external-API field call. CodesInstance links this test
 * assembly's folder into a temporary connectors folder and refreshes a catalogue from it. It then
 * loads the listed assemblies into the app's connectors manager and stores an instance of
 * CodesConnector. CodesConnector, defined below, is the connector found there. Its validator is
 * what decides the posted codes. Each test object's temporary folder is removed on Dispose.
 */
using System.Net;
using System.Text;
using Autofac;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging.Abstractions;
using Newtonsoft.Json.Linq;
using PriraTor.WebApps.Administration.Integrations;
using PriraTor.WebApps.Connectors;
using PriraTor.WebApps.Connectors.Sdk;
using PriraTor.WebApps.Connectors.Sdk.Actions.Validation;
using PriraTor.WebApps.Connectors.Sdk.Authorisation;

namespace WebApps.Web.Tests;

/// <summary>
/// The fields API's integration calls over HTTP, to an integration instance of a connector the app loads from its
/// connectors folder (038), as FormIntegrationOutputTests loads its own: the page's session check and a field's
/// connector validation rule.
/// </summary>
[Collection("Web app")]
public class FieldsApiIntegrationTests(WebApp app) : IDisposable
{
    /// <summary>
    /// xUnit creates a new class instance for each test, so each test gets its own connectors
    /// folder and catalogue.
    /// </summary>
    private readonly string _root = Directory.CreateTempSubdirectory("fields-integration-").FullName;

    public void Dispose()
    {
        try { Directory.Delete(_root, true); } catch (IOException) { }
    }

    [Fact]
    public async Task A_page_s_integration_session_is_checked_and_a_connector_rule_validates_the_posted_code()
    {
        // The instance must exist first, because the page definition embeds its id.
        var instanceId = await CodesInstance(app, _root);
        var (admin, _) = await RunUsers.Admin(app);
        using (admin)
        {
            // In a $$$ raw string only triple braces interpolate. {{ fields[\"code\"] }} therefore
            // stays literal, as the template that fills the rule's Code setting from the posted
            // code field.
            Assert.Equal(HttpStatusCode.OK, (await admin.PostAsync("/api/administration/apps/forms/page", json($$$"""
                {"id":"fields-api-codes","name":"Codes","fields":[{"type":"custom","id":"code","name":"Code","display":"text",
                  "fieldValidationSettings":{"rules":[{"discriminator":"connector","id":"{{{RuleId}}}","name":"Known code","instanceId":"{{{instanceId}}}",
                    "actionId":"checkCode","settings":[{"id":"Code","value":"{{ fields[\"code\"] }}"}]}]}}]}
                """))).StatusCode);

            // The session check asks the instance the connector rule's field calls.
            var session = await admin.PostAsync("/api/pages/fields-api-codes/fields/integration/session", null);
            Assert.Equal(HttpStatusCode.OK, session.StatusCode);
            // Exactly one result: the instance named by the page's only connector rule, reported
            // as successful because CheckUserAuthAsync always returns Ok.
            var checkedInstance = Assert.Single(JArray.Parse(await session.Content.ReadAsStringAsync()));
            Assert.Equal((true, instanceId.ToString(), "Codes"), ((bool)checkedInstance["success"]!, (string?)checkedInstance["integrationId"], (string?)checkedInstance["integrationName"]));

            // B2 is in the instance's A1;B2 list, so CodeValidator returns Ok. Z9 below is not in
            // the list and yields the validator's "Unknown code Z9".
            var known = JObject.Parse(await (await admin.PostAsync($"/api/pages/fields-api-codes/fields/code/connectorValidate?ruleId={RuleId}",
                json("""{"fields":{"code":"B2"}}"""))).Content.ReadAsStringAsync());
            Assert.True((bool)known["succeeded"]!);
            var unknown = JObject.Parse(await (await admin.PostAsync($"/api/pages/fields-api-codes/fields/code/connectorValidate?ruleId={RuleId}",
                json("""{"fields":{"code":"Z9"}}"""))).Content.ReadAsStringAsync());
            Assert.False((bool)unknown["succeeded"]!);
            Assert.Equal("Unknown code Z9", (string?)Assert.Single(unknown["errors"]!));
        }
    }

    [Fact]
    public async Task An_external_api_field_s_call_is_answered_by_its_endpoint_instance()
    {
        // The business register's stand-in (stubs/AbnLookupService), where 044's endpoint module sends its lookups.
        await using var register = await Stubs.AbnLookupService.AbnLookupServer.StartAsync("fields-api-guid");
        // Two entries. The search text "inland" should match only the second one's name.
        register.Add(new("53004085616", "Harbour Freight Pty Ltd", "NSW", "2000"));
        register.Add(new("98765432109", "Inland Haulage", "VIC", "3000"));
        // The register server's address is passed through this variable before the endpoint
        // instance is created and called.
        Environment.SetEnvironmentVariable("ABN_LOOKUP_BASE_URL", register.BaseUrl);
        var (admin, _) = await RunUsers.Admin(app);
        using (admin)
        {
            // The response carries the new instance's id, which the page's externalApiConfig then
            // refers to.
            var instance = JObject.Parse(await (await admin.PostAsync("/administration/externalApi/api/instances",
                json("""{"name":"Register","endpointId":"abnLookup","settings":[{"id":"apiKey","value":"fields-api-guid"}]}"""))).Content.ReadAsStringAsync());
            Assert.Equal(HttpStatusCode.OK, (await admin.PostAsync("/api/administration/apps/forms/page", json($$$"""
                {"id":"fields-api-abn","name":"Supplier","fields":[{"type":"externalApi","id":"abn","name":"ABN",
                  "externalApiConfig":{"instanceId":"{{{instance["id"]}}}","capabilityId":"abnLookup","settings":[]}}]}
                """))).StatusCode);

            // requestObject is itself a JSON string, hence the escaped inner quotes. The fieldId
            // query picks which field's call runs.
            var answered = await admin.PostAsync("/api/pages/fields-api-abn/fields?fieldId=abn", json("""{"requestObject":"{\"searchText\":\"inland\"}"}"""));
            Assert.Equal(HttpStatusCode.OK, answered.StatusCode);
            var results = JObject.Parse(await answered.Content.ReadAsStringAsync());
            Assert.True((bool)results["isSuccess"]!);
            // Only Inland Haulage matches "inland", so a single result with its ABN comes back.
            Assert.Equal("98765432109", (string?)Assert.Single(results["data"]!)["abn"]);
        }
    }

    /// <summary>
    /// The page definition and the connectorValidate query both use this fixed rule id, so the
    /// request finds that rule.
    /// </summary>
    private static readonly Guid RuleId = Guid.Parse("5b1d4b8e-53c1-4a53-9c1e-0000000000a1");

    /// <summary>The connector plug-in (this test assembly, as the app's catalogue in the folder lists it) and an instance of it.</summary>
    internal static async Task<Guid> CodesInstance(WebApp app, string folder)
    {
        // The catalogue scans this folder. A symbolic link named after the test assembly points at
        // the folder it was loaded from, so the assembly is found without copying it.
        var plugins = Directory.CreateDirectory(Path.Combine(folder, "connectors")).FullName;
        var testAssembly = typeof(CodesConnector).Assembly.Location;
        Directory.CreateSymbolicLink(Path.Combine(plugins, Path.GetFileNameWithoutExtension(testAssembly)), Path.GetDirectoryName(testAssembly)!);
        var catalogue = new CatalogueFile(Path.Combine(folder, "catalogue.json"), NullLogger.Instance);
        catalogue.Refresh(plugins);
        var root = app.Host.Services.GetRequiredService<ILifetimeScope>();
        // The cast to ConnectorsManager is needed for LoadFromCatalogue, and it throws if the
        // container registers another implementation.
        var manager = (ConnectorsManager)root.Resolve<IConnectorsManager>();
        manager.LoadFromCatalogue(catalogue.Assemblies);
        // Confirms the scan found CodesConnector before an instance refers to its id.
        Assert.True(manager.ContainsId(CodesConnector.ID));

        await using var scope = root.BeginLifetimeScope();
        // The Guid that Add returns is the instance id the tests use. The Codes setting "A1;B2" is
        // the list CodeValidator checks against.
        return scope.Resolve<ConnectorInstancesRepository>().Add(new ConnectorInstance
        {
            Id = Guid.Empty, ConnectorId = CodesConnector.ID, Name = "Codes", Description = "",
            ConnectionSettings = [new ConnectorInstanceSetting { Id = "Codes", Value = "A1;B2" }]
        });
    }

    private static StringContent json(string body) => new(body, Encoding.UTF8, "application/json");
}

/// <summary>
/// The connector plug-in FieldsApiIntegrationTests loads: any user's session is authorised, and its validation action
/// passes a code its connection setting lists.
/// </summary>
public class CodesConnector : IConnector
{
    /// <summary>
    /// The id that the instance's ConnectorId and the manager's ContainsId check both use.
    /// </summary>
    public const string ID = "test-fields-codes";

    public string Id => ID;
    public string DisplayName => "Codes";
    public string Description => "Checks codes against a list";

    /// <summary>
    /// checkCode is the actionId that the page's connector rule names. Each call to the factory
    /// builds a new CodeValidator.
    /// </summary>
    public void RegisterActions(IContext context, IConnectorActions actions)
        => actions.RegisterType<IValidator, CodeValidator>(() => new CodeValidator(), new ActionDescription("checkCode", "Check code", "Checks a code"));

    public bool Load(IContext context, IServiceCollection services) => true;

    /// <summary>
    /// Declares the Codes connection setting, whose ';'-separated value ValidateAsync reads.
    /// </summary>
    public bool SettingDefinitions(IContext context, ISettings settingDefinitions)
        => settingDefinitions.AddTextSetting("Codes", "Codes", "The known codes", TextBoxValidations.None, "");

    public bool InteractiveAuthorisationParameters(IContext context, ISettings connectionSettings, InteractiveAuthorisationParameters authorisationParameters) => true;

    /// <summary>
    /// Always Ok, so the page's session check succeeds for any signed-in user.
    /// </summary>
    public Task<ActionResult> CheckUserAuthAsync(IContext context, ISettings connectionSettings, ClientAuthorisation clientAuthorisation, CancellationToken cancellationToken)
        => Task.FromResult(new ActionResult(StatusCodes.Ok));

    public bool Heartbeat(IContext context) => true;

    public bool Unload(IContext context) => true;

    private sealed class CodeValidator : IValidator
    {
        public bool SettingDefinitions(IContext context, ISettings settings) => settings.AddTextSetting("Code", "Code", "The code to check");

        public Task<ActionResult> ValidateAsync(IContext context, ISettings connectionSettings, ClientAuthorisation clientAuthorisation, ISettings validationSettings, CancellationToken cancellationToken)
        {
            // Code comes from the rule's settings, filled from the posted fields.
            var code = validationSettings["Code"].Value;
            // Exact, case-sensitive match against the split list. "A1;B2" gives {A1, B2}, so B2
            // passes and Z9 fails. An empty Codes value splits into one empty entry, which only an
            // empty code would match.
            return Task.FromResult(connectionSettings["Codes"].Value.Split(';').Contains(code)
                ? new ActionResult(StatusCodes.Ok)
                : new ActionResult(StatusCodes.Error, $"Unknown code {code}"));
        }
    }
}
