using MediatR;
using Microsoft.Extensions.DependencyInjection;
using PriraTor.WebApps.Indexing.Throughput;
using PriraTor.WebApps.Indexing.Throughput.Commands;
using WebApps.Tests.Throughput;
using static WebApps.Tests.Throughput.ThroughputHost;

namespace WebApps.Tests.IndexingThroughput;

/// <summary>
/// The indexing quota facade as the web app joins it: the pool updater opens the pool from the
/// licence's RIA quota, entries are recorded through their handler, and the facade decides whether
/// work may go on. The licence is loaded unsigned (no key is made); the facade reads its quota.
/// </summary>
[Collection("Throughput")]
public sealed class QuotaFacadeTests : IDisposable
{
    private readonly ThroughputHost _host = new(services =>
    {
        services.AddMediatR(c => c.RegisterServicesFromAssemblies(typeof(QuotaFacade).Assembly, typeof(QuotaRepository).Assembly));
        services.AddTransient<IQuotaRepository, QuotaRepository>();
        services.AddTransient<IPoolUpdater, PoolUpdater>();
    });

    public void Dispose() => _host.Dispose();

    [Fact]
    public async Task Work_is_allowed_until_the_licensed_pool_is_used_up()
    {
        _host.LoadLicence(("RIA", Option("Quota", "2") + Option("QuotaPeriod", "Yearly")));
        await _host.Services.GetRequiredService<IPoolUpdater>()
            .Update(_host.Licences.License, _host.Licences.LicenseQuota, CancellationToken.None);
        var facade = new QuotaFacade(_host.Licences, _host.Mediator, null!, null!);
        var pool = Assert.Single(await facade.ActivePools());

        var allowed = new List<bool> { await facade.CanProcess() };
        await _host.Mediator.Send(new RecordEntryCommand(Guid.NewGuid(), pool.Id, "page"));
        allowed.Add(await facade.CanProcess());
        await _host.Mediator.Send(new RecordEntryCommand(Guid.NewGuid(), pool.Id, "page"));
        allowed.Add(await facade.CanProcess());

        Assert.Equal(new[] { true, true, false }, allowed);
        Assert.Equal(2, pool.TotalQuota);
    }
}
