/*
 * Holds a set of mutexes that must all be acquired before the instance may start, and closes them
 * together on dispose. AcquireAll tries each mutex in order and stops at the first failure.
 * Mutexes already reporting Locked are skipped, so repeated calls only retry the ones still
 * missing.
 */
using PriraTor.Core.Common;
using Microsoft.Extensions.Logging;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;

namespace PriraTor.Core.StartupAndExit;

public class MutexCollection : IDisposable
{
    private readonly List<PriraTorMutex> _mutexes = new();
    private readonly ILogger _logger;
    private bool _isDisposed;

    public MutexCollection(ILogger logger)
    {
        _logger = logger;
    }

    public void Add(PriraTorMutex mutex)
    {
        _mutexes.Add(mutex);
    }

    public void AddRange(IEnumerable<PriraTorMutex> mutexes)
    {
        _mutexes.AddRange(mutexes);
    }

    /// <summary>
    /// With the defaults, a failed first attempt is followed by up to 10 retries 3000 ms apart. It
    /// gives up after 11 attempts and about 30 seconds of sleeping, plus the acquire timeouts.
    /// </summary>
    public bool AcquireAllAllowingRetries(
        int milliseconds_timeout = 2500,
        int retry_milliseconds_delay = 3000)
    {
        bool mutexes_acquired = AcquireAll(milliseconds_timeout);
        if (!mutexes_acquired)
        {
            _logger.LogWarning($"Unable to start {ApplicationInstance.ApplicationInfo.ApplicationName} (instance #{ApplicationInstance.ApplicationInfo.InstanceNumber}) as it is already running on this computer. Delaying and retrying start-up.");

            int retry_count = 0;
            do
            {
                retry_count++;

                Thread.Sleep(retry_milliseconds_delay);

                mutexes_acquired = AcquireAll(milliseconds_timeout);
            } while (!mutexes_acquired && retry_count < 10);
        }

        return mutexes_acquired;
    }

    public bool AcquireAll(int milliseconds_timeout = 2500)
    {
        return _mutexes.All(mutex => mutex.Locked || mutex.Acquire(milliseconds_timeout));
    }

    /// <summary>
    /// Returns an array copy, so callers cannot change the collection through it.
    /// </summary>
    public IReadOnlyList<PriraTorMutex> All()
    {
        return _mutexes.ToArray();
    }

    protected virtual void Dispose(bool disposing)
    {
        if (!_isDisposed)
        {
            if (disposing)
            {
                // Each mutex is closed before the list is cleared; the _isDisposed flag makes a
                // second Dispose do nothing.
                _mutexes.ForEach(mutex => mutex.Close());
                _mutexes.Clear();
            }
            
            _isDisposed = true;
        }
    }

    public void Dispose()
    {
        Dispose(disposing: true);
    }
}
