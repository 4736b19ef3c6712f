/*
 * Drives the card-vault connector's add-card browse action against a local test server in two
 * cases: a decline followed by a stored card, and settings the connector rejects on its own. Each
 * test gets a fresh server from InitializeAsync. The AddCard helper fills the connection and
 * action settings and returns the action's result with the values the action handed back.
 */
using Connectors.Tests.Shared;
using PriraTor.Connectors.MerchantWarrior.Security;
using PriraTor.Connectors.Sdk.Client;
using PriraTor.Connectors.Sdk.Client.Actions;
using Stubs.MerchantWarriorService;

namespace Connectors.Finance.Tests.MerchantWarrior;

/// <summary>The Merchant Warrior connector, loaded through its manifest, adding a card to the stand-in's vault.</summary>
public sealed class MerchantWarriorTests : IAsyncLifetime, IDisposable
{
    private readonly ManifestConnector _connector = new(typeof(PriraTor.Connectors.MerchantWarrior.Client.Connector), "MerchantWarrior");
    private MerchantWarriorServer _server = null!;

    public async Task InitializeAsync() => _server = await MerchantWarriorServer.StartAsync("merchant-1", "key-1");

    public async Task DisposeAsync() => await _server.DisposeAsync();

    public void Dispose() => _connector.Dispose();

    /// <summary>
    /// Runs the async browse action to completion on the calling thread. On success, values
    /// receives the vaulted card's id. The API key setting holds the output of
    /// PasswordEncrypt.EncryptPassword, while the server was started with the plain key.
    /// </summary>
    private (ActionResult Result, List<string> Values) AddCard(ApplicationContext context, string service_address, string expiry = "07/29")
    {
        var action = _connector.Action<IAsyncKfiBrowse>("AddCard");
        var connection = Settings.Of(_connector.Instance.SettingDefinitions, context,
            ("ServiceAddress", service_address), ("MerchantUuid", "merchant-1"), ("ApiKey", PasswordEncrypt.EncryptPassword("key-1")!));
        var field = Settings.Of(action.SettingDefinitions, context,
            ("VaultType", "Local"), ("CardName", "Jo Citizen"), ("CardNumber", "4111111111111111"), ("ExpiryDate", expiry));
        var values = new List<string>();
        var result = action.ShowBrowseDialogAsync(context, connection, field, values, [], CancellationToken.None).GetAwaiter().GetResult();
        return (result, values);
    }

    [Fact]
    public void Card_is_declined_by_default_and_vaulted_once_the_service_accepts_cards()
    {
        var declined = new ApplicationContext();
        Assert.Equal(ActionResult.Error, AddCard(declined, _server.BaseUrl).Result);
        Assert.Equal(["Add card failed - Card declined [1]."], declined.UserErrors);
        Assert.Empty(_server.Cards);

        _server.AcceptCards();
        var context = new ApplicationContext();
        var (result, values) = AddCard(context, _server.BaseUrl);

        Assert.True(result == ActionResult.Success, string.Join("; ", context.UserErrors));
        var card = Assert.Single(_server.Cards);
        Assert.Equal([card.CardId], values);
        // The MM/YY expiry is split at its slash into ExpiryMonth and ExpiryYear, and the Local
        // vault type is stored with Global false.
        Assert.Equal(("Jo Citizen", "4111111111111111", "07", "29", false), (card.CardName, card.CardNumber, card.ExpiryMonth, card.ExpiryYear, card.Global));
    }

    [Fact]
    public void Wrong_settings_get_the_connectors_own_errors_before_any_call()
    {
        var context = new ApplicationContext();
        Assert.Equal(ActionResult.Error, AddCard(context, "merchantwarrior.local").Result);
        Assert.Equal(ActionResult.Error, AddCard(context, _server.BaseUrl, expiry: "0729").Result);
        // Both errors collect in the one context in call order. An address with no scheme is not a
        // valid URI, and an expiry with no slash fails the MM/YY check. Neither case reaches the
        // server.
        Assert.Equal(["Service address 'merchantwarrior.local' is not a valid URI.", "Expiry Date must be formatted as MM/YY."], context.UserErrors);
        Assert.Empty(_server.Cards);
    }
}
