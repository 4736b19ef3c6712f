/*
 * Pairs lock data with the manager that issued it, so the lock is given back through that manager.
 * Disposing calls Release, letting a using block free the lock.
 */
using System;
using PriraTor.AuthorityServer.Contracts.Models;

namespace PriraTor.Core.AuthorityServer;

/// <summary>
/// Holds a resource lock, ensures that the lock is freed.
/// </summary>
public class ResourceLock : IDisposable
{
    public ResourceLockManager  Manager   { get; }
    public ResourceLockData     LockData  { get; }
    public bool                 Locked    => LockData.Locked;


    public ResourceLock(ResourceLockManager manager, ResourceLockData lock_data)
    {
        Manager  = manager   ?? throw new ArgumentNullException(nameof(manager));
        LockData = lock_data ?? throw new ArgumentNullException(nameof(lock_data));
    }


    /// <summary>
    /// Delegates to the manager, returning whatever it reports for this lock.
    /// </summary>
    public bool Release()
    {
        return Manager.Release(this);
    }

    /// <inheritdoc />
    public void Dispose()
    {
        Release();
    }
}
