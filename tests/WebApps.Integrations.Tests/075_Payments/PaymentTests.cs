/*
 * Tests that a charge is taken through the payment service and then recorded. The provider helper
 * stores an instance of the test provider whose "success" setting decides its answer, and builds
 * the service with that module and a transaction repository over the site's storage. Each test
 * charges through the service, then reads the transaction back through a new query handler over
 * new storage, so the assertions see what was saved rather than objects still held in memory. The
 * second test also shows that the service reads the instance's Enabled flag from the cached
 * settings at charge time.
 */
using MediatR;
using PriraTor.WebApps.Administration.Payments;
using PriraTor.WebApps.Payments;
using PriraTor.WebApps.Payments.Legacy;
using PriraTor.WebApps.Payments.Modules;
using PriraTor.WebApps.Payments.Providers.CalbeTra;
using PriraTor.WebApps.Payments.Settings;
using PriraTor.WebApps.Payments.Transactions;
using PriraTor.WebApps.Payments.Transactions.Query;

namespace WebApps.Integrations.Tests.Payments;

/// <summary>
/// Payments (075-077, 201): a charge taken through the payment service on a stored provider instance (077's
/// repository), answered by the provider module, and the transaction that came back recorded in the
/// administration storage through 076's mapping and read back by the transaction query.
/// </summary>
public class PaymentTests
{
    /// <summary>
    /// The "secret" setting is marked Secret, so it is stored encrypted. The "success" value is
    /// what the module answers with: "fail" declines the charge and "succeed" approves it.
    /// </summary>
    private static async Task<(PaymentProviderService Service, Guid Instance)> provider(TestSite site, string outcome)
    {
        var instances = new PaymentProviderInstanceRepository(site.Settings, site.Encryption);
        var id = await instances.Create(new PaymentProviderInstance
        {
            Name = "Test provider",
            ProviderId = new CalbeTraProvider().Id,
            Enabled = true,
            Settings =
            [
                new PriraTor.WebApps.Administration.Payments.ProviderSetting { Id = "secret", Values = ["s3cret"], Secret = true },
                new PriraTor.WebApps.Administration.Payments.ProviderSetting { Id = "success", Values = [outcome] }
            ]
        });
        IProviderModule[] modules = [new CalbeTraProviderModule()];
        // The repository and the query handlers each take their own storage from site.Storage().
        return (new PaymentProviderService(modules, instances, new TransactionRepository(site.Storage())), id);
    }

    [Fact]
    public async Task A_declined_charge_is_recorded_with_what_the_provider_answered()
    {
        using var site = new TestSite();
        var (service, instance) = await provider(site, "fail");

        // A charge of 12.50 AUD with no card data and the "test" capability. The "message" setting
        // value becomes the provider's response message.
        var result = await service.Charge(instance, new Charge(12.50m, "AUD"), null, "test",
            [new SettingValue { Id = "message", Value = "Card declined" }], default, new TransactionSource("page-1", "user-7"));

        Assert.False(result.IsSuccess);
        // A declined charge still gets a transaction id, because the decline is recorded too.
        Assert.NotEqual(Guid.Empty, result.TransactionId);

        IRequestHandler<GetTransactionQuery, Transaction> query = new TransactionQueryHandler(site.Storage());
        var stored = await query.Handle(new GetTransactionQuery(result.TransactionId), default);
        Assert.Equal(instance, stored.InstanceId);
        Assert.Equal((12.50m, "AUD", Charge.ChargeType.Debit), (stored.Charge.Amount, stored.Charge.Currency, stored.Charge.Type));
        Assert.False(stored.Response.Success);
        // The stored reference equals the ProviderReference returned to the caller.
        Assert.Equal(("Card declined", result.ProviderReference), (stored.Response.Message, stored.Response.Reference));
        Assert.Equal(result.Timestamp, stored.Response.Timestamp);
        Assert.Equal(("page-1", "user-7"), (stored.Source.PageId, stored.Source.UserId));
        // The provider's data (the instance's connection settings, secrets decrypted) is kept with it.
        await using var storage = site.Storage();
        Assert.Contains("capabilityId", storage.Transactions.Single().ProviderData);
    }

    [Fact]
    public async Task A_capture_is_recorded_without_a_charge_and_a_disabled_instance_takes_no_payment()
    {
        using var site = new TestSite();
        var (service, instance) = await provider(site, "succeed");

        var capture = await service.Charge(instance, new Charge(5m, "AUD"), null, "capture", [], default, new TransactionSource("page-1", "u"));
        Assert.True(capture.IsSuccess);
        var stored = await new TransactionQueryHandler(site.Storage()).Handle(new GetTransactionQuery(capture.TransactionId), default);
        // The 5 AUD "capture" is stored with an amount of 0 and type Credit, not as the debit that
        // was asked for.
        Assert.Equal((0m, Charge.ChargeType.Credit), (stored.Charge.Amount, stored.Charge.Type));

        // Disabling the instance in the cached settings is enough. The next Charge throws without
        // creating a transaction.
        site.Settings.Cached.Payments.Instances.Single().Enabled = false;
        await Assert.ThrowsAsync<InvalidOperationException>(() =>
            service.Charge(instance, new Charge(5m, "AUD"), null, "test", [], default, new TransactionSource("page-1", "u")));
        // Only the earlier capture was recorded, so the total stays at 1.
        Assert.Equal(1L, await new TransactionQueryHandler(site.Storage()).Handle(new GetTotalTransactionsQuery(), default));
    }
}
