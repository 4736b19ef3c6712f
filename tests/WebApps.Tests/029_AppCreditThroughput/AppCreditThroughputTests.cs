/*
 * Builds a service host per test with the quota services and MediatR handlers from the throughput
 * and repository assemblies. Each test loads a licence with an AppCredits quota and runs the pool
 * updater to open a pool. Credits are then spent through the facade.
 */
using MediatR;
using Microsoft.Extensions.DependencyInjection;
using PriraTor.WebApps.AppCredit.Throughput;
using static WebApps.Tests.Throughput.ThroughputHost;

namespace WebApps.Tests.Throughput;

/// <summary>
/// App credits (029 with its storage repository 030): the licence's AppCredits quota opens a pool, a changed quota
/// updates it, and recorded credits count against it until the facade refuses.
/// </summary>
[Collection("Throughput")]
public class AppCreditThroughputTests : IDisposable
{
    /// <summary>
    /// xUnit creates a new class instance for each test, so each test gets its own host, which is
    /// disposed after it.
    /// </summary>
    private readonly ThroughputHost _host = new(services =>
    {
        services.AddMediatR(cfg => cfg.RegisterServicesFromAssemblies(typeof(PoolUpdater).Assembly, typeof(AppCreditQuotaRepository).Assembly));
        services.AddTransient<IQuotaRepository, AppCreditQuotaRepository>();
        services.AddTransient<IPoolUpdater, PoolUpdater>();
        services.AddTransient<IAppCreditQuotaFacade, AppCreditQuotaFacade>();
    });

    public void Dispose() => _host.Dispose();

    [Fact]
    public async Task The_licence_quota_opens_a_pool_and_credits_are_refused_once_it_is_used_up()
    {
        _host.LoadLicence(("AppCredits", Option("Quota", "5")));
        // The loaded licence reports not valid, yet the updater below still opens a pool from its
        // quota.
        Assert.False(_host.Licences.Status.Valid);
        var updater = _host.Services.GetRequiredService<IPoolUpdater>();
        var facade = _host.Services.GetRequiredService<IAppCreditQuotaFacade>();

        await updater.Update(_host.Licences.License!, _host.Licences.LicenseQuota, default);
        // A second update with the same quota still leaves a single pool of 5.
        await updater.Update(_host.Licences.License!, _host.Licences.LicenseQuota, default);
        Assert.Equal(5, Assert.Single(await facade.ActivePools()).TotalQuota);

        // Two credits of 2.5 use the whole quota of 5. After the first, 2.5 remains and more may
        // be processed. After the second, none remains, so a further credit of 1 is refused.
        Assert.True(await facade.Process(Guid.NewGuid(), "Item", 2.5m, "page", default));
        Assert.True(await facade.CanProcess());
        Assert.True(await facade.Process(Guid.NewGuid(), "Item", 2.5m, "page", default));

        Assert.Equal(5m, Assert.Single(await facade.ActivePools()).UsedQuota);
        Assert.False(await facade.CanProcess());
        Assert.False(await facade.Process(Guid.NewGuid(), "Item", 1m, "page", default));
    }

    [Fact]
    public async Task A_changed_licence_quota_updates_the_open_pool()
    {
        _host.LoadLicence(("AppCredits", Option("Quota", "5")));
        var updater = _host.Services.GetRequiredService<IPoolUpdater>();
        await updater.Update(_host.Licences.License!, _host.Licences.LicenseQuota, default);
        var opened = Assert.Single(await _host.Services.GetRequiredService<IAppCreditQuotaFacade>().ActivePools());

        var licence = _host.Licences.License!;
        // The licence holds only the AppCredits module with its Quota option, so this first option
        // is the quota, raised from 5 to 8.
        licence.LicensedModules[0].Options[0].Value = "8";
        await updater.Update(licence, _host.Licences.LicenseQuota, default);

        var pool = Assert.Single(await _host.Services.GetRequiredService<IAppCreditQuotaFacade>().ActivePools());
        // The update changes the open pool in place: the Id stays the same and the total changes.
        Assert.Equal(opened.Id, pool.Id);
        Assert.Equal(8, pool.TotalQuota);
    }
}
