/*
 * Stores connection profiles directly in the ConnectionProfiles collection of the application
 * configuration held by IApplicationSettingsProvider. Every method runs synchronously and returns
 * an already completed task. The cancellation tokens are never consulted.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using PriraTor.Configuration.Models;
using PriraTor.Core.Settings;
using PriraTor.Server.Web.ConnectionProfiles;

namespace PriraTor.Core.Server.Web.ConnectionProfiles;

public class ConnectionProfileRepository : IConnectionProfileRepository
{
    private readonly IApplicationSettingsProvider _settingsProvider;

    public ConnectionProfileRepository(IApplicationSettingsProvider settings_provider)
    {
        _settingsProvider = settings_provider;
    }

    public Task DeleteAsync(ConnectionProfileConfiguration item,
                            CancellationToken cancellation_token)
    {
        // Matching is by Uid alone; other fields of the passed profile are ignored.
        var found = _settingsProvider.AppConfig.ConnectionProfiles.RemoveMatchingUid(item.Meta.Uid);

        if (!found)
        {
            // Thrown when nothing was removed, for example when deleting the same profile twice.
            throw new KeyNotFoundException($"Could not find connection profile with uid '{item.Meta.Uid}'");
        }

        return Task.CompletedTask;
    }

    public Task<ConnectionProfileConfiguration> GetByUidAsync(string uid,
                                                              CancellationToken cancellation_token)
    {
        // An unknown uid produces a task whose result is null, not an exception.
        var connection_profile = _settingsProvider.AppConfig.ConnectionProfiles.ItemOrNullByUid(uid);

        return Task.FromResult(connection_profile);
    }

    public Task<IReadOnlyList<ConnectionProfileConfiguration>> ListAllAsync(CancellationToken cancellation_token)
    {
        // ToArray takes a snapshot, so later edits to the collection do not change the returned
        // list.
        var all = _settingsProvider.AppConfig.ConnectionProfiles.ToArray();

        return Task.FromResult((IReadOnlyList<ConnectionProfileConfiguration>)all);
    }

    public Task UpdateAsync(ConnectionProfileConfiguration item,
                            CancellationToken cancellation_token)
    {
        _settingsProvider.AppConfig.ConnectionProfiles.ReplaceWithClone(item);

        return Task.CompletedTask;
    }
}
