/*
 * Keeps connector instances in the SettingsManager's cached ConnectorInstances list in
 * infrastructure form, mapping on every read and write. Add, Update and Delete change that list
 * under a lock, and nothing is persisted until SaveChanges.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using PriraTor.WebApps.Administration.Infrastructure;
using Microsoft.Extensions.Logging;

namespace PriraTor.WebApps.Connectors;

public class ConnectorInstancesRepository
{
    private readonly SettingsManager _settingsManager;
    /// <summary>
    /// Serializes the list mutations made through this repository.
    /// </summary>
    private readonly object _locker = new object();

    public ConnectorInstancesRepository(SettingsManager settingsManager)
    {
        _settingsManager = settingsManager;
    }

    #region CRUD operations

    public ConnectorInstance GetById(Guid id)
    {
        // Takes the first entry with a matching Id, so a duplicate Id would hide later entries.
        var entry = _settingsManager.Cached.ConnectorInstances.FirstOrDefault(instance => instance.Id == id);

        return (entry is null) ? null : ConnectorInstanceMapper.Map(entry);
    }

    public Guid Add(ConnectorInstance instance)
    {
        // assign a new key
        var encoded = ConnectorInstanceMapper.Map(instance) with { Id = Guid.NewGuid() };

        lock (_locker)
        {
            _settingsManager.Cached.ConnectorInstances.Add(encoded);
            return encoded.Id;
        }
    }

    public void Update(ConnectorInstance updatedInstance)
    {
        var encoded = ConnectorInstanceMapper.Map(updatedInstance);

        lock (_locker)
        {
            // remove old one
            _settingsManager.Cached.ConnectorInstances.RemoveAll(instance => instance.Id == updatedInstance.Id);

            // and insert updated one
            _settingsManager.Cached.ConnectorInstances.Add(encoded);
        }

    }

    public bool Delete(Guid instanceId)
    {
        lock (_locker)
        {
            // True when at least one entry had the Id; more than one matching entry are all
            // removed.
            return _settingsManager.Cached.ConnectorInstances.RemoveAll(instance => instance.Id == instanceId) > 0;
        }
    }

    #endregion

    public IReadOnlyList<ConnectorInstance> QueryAll(Func<ConnectorInstance, bool> predicate)
    {
        // Every entry is mapped before filtering, and ToArray returns a snapshot detached from the
        // cached list.
        return _settingsManager.Cached.ConnectorInstances
            .Select(ConnectorInstanceMapper.Map)
            .Where(predicate)
            .ToArray();
    }

    public async Task SaveChanges()
    {
        await _settingsManager.Save(true);
    }
}
