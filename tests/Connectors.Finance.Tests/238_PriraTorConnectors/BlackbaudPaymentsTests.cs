/*
 * Charges a card through the payments connector's AddTransaction upload action against a local
 * payments server that holds one payment configuration. InitializeAsync starts the server and
 * points the payments client at it through a process-wide environment variable, which DisposeAsync
 * clears. Charge builds the upload's field set from the action's own built-in field definitions.
 * Upload runs the action with a setting that can turn transaction errors into document references
 * instead of an exception. The tests cover a decline then a success, the connector's own
 * validation errors, and a charge by card token.
 */
using Connectors.Tests.Shared;
using Microsoft.Extensions.DependencyInjection;
using PriraTor.Blackbaud.PaymentsApi;
using PriraTor.ConnectorHost.Client;
using PriraTor.ConnectorHost.Client.Mappers;
using PriraTor.Connectors.Sdk.Client;
using PriraTor.Connectors.Sdk.Client.Actions;
using PriraTor.Connectors.Sdk.Client.Actions.Upload;
using Stubs.BlackbaudPaymentsService;
using Contracts = Connectors.Tests.ConnectorHost.Contracts;

namespace Connectors.Finance.Tests.BlackbaudPayments;

/// <summary>The Blackbaud payments connector, loaded through its manifest, charging a card on its stand-in payments API.</summary>
public sealed class BlackbaudPaymentsTests : IAsyncLifetime, IDisposable
{
    /// <summary>
    /// The server and the signed-in OAuth2 services both get this token, so the connector's calls
    /// pass the server's check.
    /// </summary>
    private const string AccessToken = "bbms-access-token-1";
    // The subscription key the connector sends (its ApiSubscription).
    private const string SubscriptionKey = "<PRIMARY_SUBSCRIPTION_KEY>";
    // The host hands the connector its OAuth2 handler factory, for a user already signed in with the token the stand-in accepts.
    private readonly ManifestConnector _connector = new(typeof(PriraTor.Connectors.BlackbaudPayments.Client.Connector), "Backbaud.Payments",
        OAuth2Services.SignedIn(AccessToken));
    private BlackbaudPaymentsServer _server = null!;

    public async Task InitializeAsync()
    {
        // The server starts first because the environment variable below needs its BaseUrl.
        _server = await BlackbaudPaymentsServer.StartAsync(AccessToken, SubscriptionKey);
        // The configuration is found by name. The first test asks for it in lower case and still
        // charges pc-1, so the match ignores case.
        _server.Add(new("pc-1", "Annual Appeal", "AUD"));
        // The payments client sends its calls to the address this variable names (else the SKY API's).
        Environment.SetEnvironmentVariable(PaymentsHttpClient.BaseAddressSetting, _server.BaseUrl);
    }

    public async Task DisposeAsync()
    {
        // The variable is set for the whole process, so clearing it stops later tests from sending
        // to a server that has been disposed.
        Environment.SetEnvironmentVariable(PaymentsHttpClient.BaseAddressSetting, null);
        await _server.DisposeAsync();
    }

    public void Dispose() => _connector.Dispose();

    private ISettings Connection(IContext context) =>
        Settings.Of(_connector.Instance.SettingDefinitions, context, ("ClientId", "app-1"), ("ClientSecret", "secret-1"), ("RedirectUri", "http://localhost:5000/"));

    /// <summary>The upload's built-in fields as the host maps them: all of them, a card charge filling some.</summary>
    private IFieldSet Charge(IContext context, string configuration, string amount, IReadOnlyDictionary<string, string>? card = null)
    {
        var action = _connector.Action<IAsyncUploadDocument>("AddTransaction");
        var definitions = new PriraTor.ConnectorHost.Client.Upload.FieldSetDefinition("Transaction", false);
        // GetBuiltinUploadFields fills definitions with every built-in field of the upload. It
        // must run before the mapping below, which takes its field list from those definitions.
        Assert.Equal(ActionResult.Ok, action.GetBuiltinUploadFields(context, Connection(context), Settings.Of(action.SettingDefinitions, context), definitions));
        var values = new Dictionary<string, string>
        {
            ["Payment Configuration"] = configuration, ["Amount"] = amount, ["Comment"] = "Gift 2041",
            ["Credit Card Name"] = "Jo Citizen", ["Credit Card Number"] = "4111111111111111", ["Credit Card Expiry Month"] = "7",
            ["Credit Card Expiry Year"] = "2029", ["Credit Card Security Code"] = "123", ["Donor Email"] = "jo@example.com",
        };
        // A card override first drops every key starting with Credit Card, then adds its own
        // entries. Dropping first keeps the dictionary constructor from meeting a duplicate key
        // such as the security code. Built-in fields with no value are mapped as empty strings, so
        // in the token test the card number, name and expiry go out empty.
        if (card != null) values = new(values.Where(v => !v.Key.StartsWith("Credit Card")).Concat(card));
        return FieldSetMapper.Map(Contracts.FieldSet(((IEnumerable<PriraTor.ConnectorHost.Client.Upload.ICoreFieldDefinitionObject>)definitions).Select(f => (f.Name, values.GetValueOrDefault(f.Name, ""))).ToArray()));
    }

    private async Task<ActionResult> Upload(IContext context, IFieldSet fields, DocumentReferences references, string ignore_errors = "false")
    {
        var action = _connector.Action<IAsyncUploadDocument>("AddTransaction");
        // IgnoreTransactionErrors arrives as the string true or false. The file path and the other
        // strings are empty because a charge has no document.
        return await action.UploadDocumentAsync(context, Connection(context), Settings.Of(action.SettingDefinitions, context, ("IgnoreTransactionErrors", ignore_errors)),
            fields, "", "", references, null!, CancellationToken.None);
    }

    [Fact]
    public async Task Payment_is_declined_by_default_and_charged_once_the_service_accepts_it()
    {
        var context = new ApplicationContext(_connector.Services.CreateScope().ServiceProvider);
        var fields = Charge(context, "annual appeal", "25.50");

        // The server declines by default. Without ignored errors, the action reports Exception and
        // puts the decline's code and name into the user error.
        Assert.Equal(ActionResult.Exception, await Upload(context, fields, new DocumentReferences()));
        Assert.Equal(["UploadDocumentAsync Ex: [400900] TransactionDeclined - The transaction was declined."], context.UserErrors);

        // With transaction errors ignored, the decline is handed on through the document references.
        var ignored = new DocumentReferences();
        Assert.Equal(ActionResult.Ok, await Upload(context, fields, ignored, ignore_errors: "true"));
        Assert.Equal((null, "400900", "TransactionDeclined"), (ignored["Id"].InternalValue, ignored["ErrorCode"].InternalValue, ignored["ErrorName"].InternalValue));
        Assert.Empty(_server.Transactions);

        _server.AcceptPayments();
        var references = new DocumentReferences();
        Assert.Equal(ActionResult.Ok, await Upload(context, fields, references));

        var transaction = Assert.Single(_server.Transactions);
        var card = transaction.Request["credit_card"]!;
        // The amount 25.50 reaches the server as 2550 whole cents, and the expiry strings 7 and
        // 2029 arrive as numbers.
        Assert.Equal(("pc-1", 2550, "Gift 2041", "4111111111111111", 7, 2029, "123"),
            (transaction.PaymentConfigurationId, transaction.Amount, (string?)transaction.Request["comment"], (string?)card["number"], (int)card["exp_month"]!, (int)card["exp_year"]!, (string?)transaction.Request["csc"]));
        // A successful charge fills Id and Token from the transaction and leaves ErrorCode unset.
        Assert.Equal((transaction.Id, transaction.Token, (string?)null), (references["Id"].InternalValue, references["Token"].InternalValue, references["ErrorCode"].InternalValue));
    }

    [Fact]
    public async Task Unknown_payment_configuration_and_part_cents_get_the_connectors_own_errors()
    {
        _server.AcceptPayments();
        var context = new ApplicationContext(_connector.Services.CreateScope().ServiceProvider);

        Assert.Equal(ActionResult.Exception, await Upload(context, Charge(context, "Winter Appeal", "25.50"), new DocumentReferences()));
        Assert.Equal(ActionResult.Exception, await Upload(context, Charge(context, "Annual Appeal", "25.505"), new DocumentReferences()));

        // Each upload stops with its own message. The unknown name fails after the configurations
        // are listed. The amount 25.505 fails because it would be 2550.5 cents, which is not
        // whole.
        Assert.Equal(["Could not find payment configuration with name 'Winter Appeal'.", "Amount of '25.505' cannot be converted to whole cents due to too many decimal places."], context.UserErrors);
        // Each upload lists the configurations once and neither posts a transaction. So the amount
        // is checked after the configuration lookup and before any charge.
        Assert.Equal(["GET /payments/v1/paymentconfigurations", "GET /payments/v1/paymentconfigurations"], _server.Requests);
        Assert.Empty(_server.Transactions);
    }

    [Fact]
    public async Task A_card_token_with_its_security_code_is_charged_without_card_details()
    {
        _server.AcceptPayments();
        var context = new ApplicationContext(_connector.Services.CreateScope().ServiceProvider);
        var fields = Charge(context, "Annual Appeal", "10.00", new Dictionary<string, string> { ["Card Token"] = "tok-1", ["Credit Card Security Code"] = "123" });

        Assert.True(await Upload(context, fields, new DocumentReferences()) == ActionResult.Ok, string.Join("; ", context.UserErrors));

        var transaction = Assert.Single(_server.Transactions);
        // With a token, the request carries card_token and csc and has no credit_card object.
        Assert.Equal(("tok-1", "123", false), ((string?)transaction.Request["card_token"], (string?)transaction.Request["csc"], transaction.Request["credit_card"] is not null));
    }
}
