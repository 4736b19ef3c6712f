/*
 * Applies validation and persistence on top of ConnectorInstancesRepository. Each write follows
 * the same order: check required fields, change the cached settings through the repository, save,
 * then read the entry back by Id. This returns what was stored, including the new key on add.
 * Validation failures and missing read-backs are raised as plain Exception.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using PriraTor.WebApps.Administration.Infrastructure;
using Microsoft.Extensions.Logging;

namespace PriraTor.WebApps.Connectors;

public class ConnectorInstancesManager
{
    private readonly ConnectorInstancesRepository _instancesRepository;

    public ConnectorInstancesManager(ConnectorInstancesRepository instancesRepository)
    {
        _instancesRepository = instancesRepository;
    }

    #region CRUD operations

    /// <summary>
    /// Name and ConnectorId must be non-empty; any Id on the input is ignored because the
    /// repository assigns a new Guid.
    /// </summary>
    public async Task<ConnectorInstance> AddAsync(ConnectorInstance instance)
    {
        if (string.IsNullOrEmpty(instance.Name))
        {
            throw new Exception("Name is required");
        }
        if (string.IsNullOrEmpty(instance.ConnectorId))
        {
            throw new Exception("ConnectorId is required");
        }

        // Returns the freshly generated key, which is then used for the read-back after saving.
        var id = _instancesRepository.Add(instance);
        await _instancesRepository.SaveChanges();

        // Retrieve the newly added instance.
        var result = _instancesRepository.GetById(id);
        // Null here means no cached entry carries the new Id after the save.
        if (result is null)
        {
            throw new Exception($"Could not find new connector instance. Id='{id}'");
        }

        return result;
    }

    /// <summary>
    /// Unlike AddAsync, the caller's Id is kept and must not be Guid.Empty.
    /// </summary>
    public async Task<ConnectorInstance> UpdateAsync(ConnectorInstance instance)
    {
        if (instance.Id == Guid.Empty)
        {
            throw new Exception("Id cannot be empty");
        }
        if (string.IsNullOrEmpty(instance.Name))
        {
            throw new Exception("Name is required");
        }
        if (string.IsNullOrEmpty(instance.ConnectorId))
        {
            throw new Exception("ConnectorId is required");
        }

        // The repository removes entries with this Id and then adds the new one, so an Id not yet
        // stored is added rather than rejected.
        _instancesRepository.Update(instance);
        await _instancesRepository.SaveChanges();

        // Retrieve the updated instance.
        var result = _instancesRepository.GetById(instance.Id);
        if (result is null)
        {
            throw new Exception($"Could not find updated connector instance. Id='{instance.Id}'");
        }

        return result;
    }

    public async Task DeleteAsync(Guid instanceId)
    {
        var modified = _instancesRepository.Delete(instanceId);
        // Saves only when at least one entry was removed, so deleting an unknown Id writes
        // nothing.
        if (modified)
        {
            await _instancesRepository.SaveChanges();
        }
    }

    /// <summary>
    /// A null predicate becomes one that matches every instance; the predicate sees mapped model
    /// objects, not stored records.
    /// </summary>
    public IReadOnlyList<ConnectorInstance> Query(Func<ConnectorInstance, bool> predicate = null)
    {
        if (predicate == null)
        {
            predicate = _ => true;
        }

        return _instancesRepository.QueryAll(predicate);
    }

    /// <summary>
    /// Returns null when no stored instance has this Id.
    /// </summary>
    public ConnectorInstance Find(Guid instanceId)
    {
        return _instancesRepository.GetById(instanceId);
    }

    #endregion
}
