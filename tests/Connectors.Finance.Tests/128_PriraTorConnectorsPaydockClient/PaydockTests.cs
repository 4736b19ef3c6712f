/*
 * Drives the connector, loaded by type name through its manifest, against a local test server that
 * holds one gateway and accepts one secret key. Each test builds connection settings with
 * Connection, runs the AddCustomer browse action with fixed card and customer fields, and checks
 * the action result, the user errors, and what the server recorded in its Customers and Requests
 * lists. The server is started in InitializeAsync before each test and disposed after it, and the
 * connector is released in Dispose.
 */
using Connectors.Tests.Shared;
using PriraTor.Connectors.MerchantWarrior.Security;
using PriraTor.Connectors.Sdk.Client;
using PriraTor.Connectors.Sdk.Client.Actions;
using Stubs.PaydockService;

namespace Connectors.Finance.Tests.Paydock;

/// <summary>The Paydock connector, loaded through its manifest, adding a customer with a card to the stand-in's gateway.</summary>
public sealed class PaydockTests : IAsyncLifetime, IDisposable
{
    /// <summary>
    /// Type.GetType with throwOnError throws when the assembly or type cannot be loaded, so a
    /// missing connector fails construction instead of passing null on.
    /// </summary>
    private readonly ManifestConnector _connector = new(Type.GetType("PriraTor.Connectors.Paydock.Client.Connector, PriraTor.Connectors.Paydock", throwOnError: true)!, "Paydock");
    private PaydockServer _server = null!;

    public async Task InitializeAsync()
    {
        // The server accepts only the secret key it is started with, and Connection defaults to
        // the same key, so only an explicitly different value is refused.
        _server = await PaydockServer.StartAsync("sk-1");
        // The gateway id here must match the GatewayId setting in Connection; the first test
        // expects the added customer's card to carry it.
        _server.Add(new PaydockServer.Gateway("gw-1", "Main gateway", "MasterCard"));
    }

    public async Task DisposeAsync() => await _server.DisposeAsync();

    public void Dispose() => _connector.Dispose();

    /// <summary>
    /// The secret key is passed through PasswordEncrypt before it becomes a setting value, and the
    /// base address gets a trailing slash; the defaults match what the server was started with.
    /// </summary>
    private ISettings Connection(ApplicationContext context, string public_key = "pk-1", string secret_key = "sk-1") =>
        Settings.Of(_connector.Instance.SettingDefinitions, context,
            ("Environment", _server.BaseUrl + "/"), ("GatewayId", "gw-1"), ("PublicKey", public_key), ("SecretKey", PasswordEncrypt.EncryptPassword(secret_key)!));

    /// <summary>
    /// Runs AddCustomer and returns its result together with the list the action fills. When
    /// with_value_list is false, null goes in place of the list.
    /// </summary>
    private (ActionResult Result, List<string> Values) AddCustomer(ApplicationContext context, ISettings connection, bool with_value_list = true)
    {
        // The host records the sync browse under its async interface, as it runs it.
        var action = _connector.Action<IAsyncKfiBrowse>("AddCustomer");
        var field = Settings.Of(action.SettingDefinitions, context, ("CardName", "Jo Citizen"), ("CardNumber", "4111111111111111"), ("ExpiryDate", "07/29"),
            ("FirstName", "Jo"), ("LastName", "Citizen"), ("EmailAddress", "jo@example.com"), ("Reference", "INV-2041"));
        // Passing null instead of a list makes the action return Error without creating a
        // customer, as the second test checks.
        var values = with_value_list ? new List<string>() : null!;
        // The async call is blocked on with GetAwaiter().GetResult(), so the helper returns a
        // plain tuple to both sync and async tests.
        return (action.ShowBrowseDialogAsync(context, connection, field, values, [], CancellationToken.None).GetAwaiter().GetResult(), values);
    }

    [Fact]
    public void Card_is_declined_by_default_and_the_customer_is_added_once_the_service_accepts_cards()
    {
        var declined = new ApplicationContext();
        // A fresh server declines cards until AcceptCards is called, so this first run fails with
        // the connector's message and stores no customer.
        Assert.Equal(ActionResult.Error, AddCustomer(declined, Connection(declined)).Result);
        Assert.Equal(["Add card failed - Card declined."], declined.UserErrors);
        Assert.Empty(_server.Customers);

        // After AcceptCards the same inputs succeed. A new context keeps the first run's user
        // errors out of the second.
        _server.AcceptCards();
        var context = new ApplicationContext();
        var (result, values) = AddCustomer(context, Connection(context));

        Assert.Equal(ActionResult.Success, result);
        var customer = Assert.Single(_server.Customers);
        // The value list receives exactly one entry, the id the server assigned to the new
        // customer.
        Assert.Equal([customer.Id], values);
        // The card number is stored only by its last four digits, 1111, and the expiry field is
        // split into a two-digit month and a four-digit year.
        Assert.Equal(("Jo", "Citizen", "INV-2041", "gw-1", "1111", "07", "2029"),
            (customer.FirstName, customer.LastName, customer.Reference, customer.Card.GatewayId, customer.Card.Last4, customer.Card.ExpireMonth, customer.Card.ExpireYear));
    }

    [Fact]
    public void Without_a_field_value_list_no_customer_is_created_at_the_gateway()
    {
        _server.AcceptCards();
        var context = new ApplicationContext();

        // Even with cards accepted, omitting the value list makes the action fail, and the
        // server's Customers list stays empty.
        Assert.Equal(ActionResult.Error, AddCustomer(context, Connection(context), with_value_list: false).Result);
        Assert.Empty(_server.Customers);
    }

    [Fact]
    public async Task Wrong_settings_get_the_connectors_own_errors()
    {
        var context = new ApplicationContext();
        // An empty public key is caught by the connector itself, so the server's Requests list
        // stays empty.
        Assert.Equal(ActionResult.Error, AddCustomer(context, Connection(context, public_key: "")).Result);
        Assert.Equal(["Public Key '' is required"], context.UserErrors);
        Assert.Empty(_server.Requests);

        // With a wrong secret key, the connection test sends one GET to the gateways endpoint. The
        // server refuses it, and the connector reports the refusal as "Access forbidden".
        var (connected, message) = await ((IConnectionTestFeature)_connector.Instance).TestConnection(context, Connection(context, secret_key: "wrong"), CancellationToken.None);
        Assert.False(connected);
        Assert.Equal("Access forbidden", message);
        Assert.Equal(["GET /v1/gateways"], _server.Requests);
    }
}
