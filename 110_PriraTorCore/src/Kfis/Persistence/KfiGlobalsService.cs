/*
 * Gives callers read and write access to KFI global variables by opening a fresh
 * dependency-injection scope on every call. Each operation therefore resolves its own repository
 * and any scoped database context behind it, and these are disposed when the call ends. Reading an
 * unknown id yields an empty string, and writing stamps the value with the current local time.
 */
using Microsoft.Extensions.DependencyInjection;

namespace PriraTor.Core.Kfis.Persistence;

internal class KfiGlobalsService : IKfiGlobalsService
{
    private readonly IServiceProvider _serviceProvider;

    public KfiGlobalsService(
        IServiceProvider service_provider)
    {
        _serviceProvider = service_provider;
    }

    public async Task<string> ReadGlobal(int id)
    {
        using IServiceScope scope = _serviceProvider.CreateScope();

        IKfiGlobalsRepository repo = scope.ServiceProvider
            .GetRequiredService<IKfiGlobalsRepository>();

        KfiGlobal? variable = await repo.FindByIdAsync(id)
            .ConfigureAwait(false);

        return variable?.Value ?? string.Empty;
    }

    public async Task WriteGlobal(int id, string value)
    {
        using IServiceScope scope = _serviceProvider.CreateScope();

        IKfiGlobalsRepository repo = scope.ServiceProvider
           .GetRequiredService<IKfiGlobalsRepository>();

        var variable = new KfiGlobal(id, value, DateTimeOffset.Now);

        await repo.AddOrUpdateAsync(variable)
            .ConfigureAwait(false);
    }
}
