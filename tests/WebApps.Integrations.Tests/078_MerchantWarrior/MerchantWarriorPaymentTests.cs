/*
 * Tests recurring payments against a local HTTP server that imitates the payment provider and
 * records every request it receives. The charge helper stores a provider instance whose API
 * address, merchant id and key point at that server, and takes a 20 AUD recurring charge of which
 * 10.00 is charged immediately. The server declines by default. When a test approves payments
 * first, the immediate charge succeeds and a recurring-bill request follows. Each test then checks
 * the requests the server saw and the transaction read back through the query handler.
 */
using PriraTor.WebApps.Administration.Payments;
using PriraTor.WebApps.Metadata.Values;
using PriraTor.WebApps.Payments;
using PriraTor.WebApps.Payments.Legacy;
using PriraTor.WebApps.Payments.Modules;
using PriraTor.WebApps.Payments.Providers.MerchantWarrior;
using PriraTor.WebApps.Payments.Settings;
using PriraTor.WebApps.Payments.Transactions;
using PriraTor.WebApps.Payments.Transactions.Query;
using Stubs.MerchantWarriorService;

namespace WebApps.Integrations.Tests.MerchantWarrior;

/// <summary>
/// 078: a recurring charge taken through the payment service on a Merchant Warrior instance whose API address
/// points at the local stand-in; the stand-in declines unless the test approves, and 076's mapping records the answer.
/// </summary>
public class MerchantWarriorPaymentTests : IAsyncLifetime
{
    /// <summary>
    /// xUnit creates a class instance, and so a new server, for each test, so the recorded requests
    /// start empty.
    /// </summary>
    private MerchantWarriorServer _server = null!;

    /// <summary>
    /// The server expects this merchant id and key, which are the same values stored in the
    /// instance settings below.
    /// </summary>
    public async Task InitializeAsync() => _server = await MerchantWarriorServer.StartAsync("merchant-1", "key-1");

    public async Task DisposeAsync() => await _server.DisposeAsync();

    private async Task<ProviderChargeResult> charge(TestSite site)
    {
        var instances = new PaymentProviderInstanceRepository(site.Settings, site.Encryption);
        var instance = await instances.Create(new PaymentProviderInstance
        {
            Name = "Merchant Warrior",
            ProviderId = new MerchantWarriorProvider().Id,
            Enabled = true,
            Settings =
            [
                new PriraTor.WebApps.Administration.Payments.ProviderSetting { Id = "apiUrl", Values = [_server.BaseUrl + "/"] },
                new PriraTor.WebApps.Administration.Payments.ProviderSetting { Id = "merchantUUID", Values = ["merchant-1"] },
                new PriraTor.WebApps.Administration.Payments.ProviderSetting { Id = "apiKey", Values = ["key-1"], Secret = true }
            ]
        });
        IProviderModule[] modules = [new MerchantWarriorProviderModule()];
        var service = new PaymentProviderService(modules, instances, new TransactionRepository(site.Storage()));
        // The card is given only as a payframe token and key, carried as metadata.
        var card = new MetadataCollection { new SingleMetadataItem("payframeToken", "tok-1"), new SingleMetadataItem("payframeKey", "key-9") };
        // The charge amount of 20 is the recurring amount, while the "immediateAmount" setting of
        // "10.00" is what processCard sends now.
        return await service.Charge(instance, new Charge(20m, "AUD", Charge.ChargeType.Recurring), card, "recurringCharge",
            [
                new SettingValue { Id = "immediateAmount", Value = "10.00" },
                new SettingValue { Id = "paymentFrequency", Value = "cycle" },
                new SettingValue { Id = "customerName", Value = "Jo Citizen" }
            ], default, new TransactionSource("page-1", "user"));
    }

    [Fact]
    public async Task A_payment_is_declined_by_default_and_no_recurring_bill_is_added()
    {
        using var site = new TestSite();

        var result = await charge(site);

        Assert.False(result.IsSuccess);
        // After a decline only the processCard request is sent. No recurring bill is added.
        var sent = Assert.Single(_server.Payments);
        Assert.Equal(("processCard", "10.00", "AUD", "tok-1", "Jo Citizen"),
            (sent["method"], sent["transactionAmount"], sent["transactionCurrency"], sent["payframeToken"], sent["customerName"]));
        var stored = await new TransactionQueryHandler(site.Storage()).Handle(new GetTransactionQuery(result.TransactionId), default);
        Assert.False(stored.Response.Success);
        Assert.Equal("Transaction declined", stored.Response.Message);
        // The stored charge keeps the full 20 AUD even though only 10.00 was attempted.
        Assert.Equal((20m, "AUD"), (stored.Charge.Amount, stored.Charge.Currency));
        await using var storage = site.Storage();
        // The provider's raw answer, including its responseCode, is stored with the transaction.
        Assert.Contains("responseCode", storage.Transactions.Single().ProviderData);
    }

    [Fact]
    public async Task An_approved_immediate_charge_is_followed_by_the_recurring_bill()
    {
        using var site = new TestSite();
        _server.ApprovePayments();

        var result = await charge(site);

        Assert.True(result.IsSuccess);
        // After approval, the recurring bill is requested only once the immediate charge has
        // succeeded, so the requests arrive in this order.
        Assert.Equal(["processCard", "addRecurringBill"], _server.Payments.Select(p => p["method"]));
        // The charge's 20 is sent as "20.00".
        Assert.Equal("20.00", _server.Payments[1]["paymentAmount"]);
        var stored = await new TransactionQueryHandler(site.Storage()).Handle(new GetTransactionQuery(result.TransactionId), default);
        // The stored response holds the recurring bill's reference and message, not the immediate
        // charge's.
        Assert.Equal(("BILL000002", "Recurring bill added"), (stored.Response.Reference, stored.Response.Message));
    }
}
