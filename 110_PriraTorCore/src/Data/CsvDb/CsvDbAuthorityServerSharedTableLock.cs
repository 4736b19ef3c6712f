/*
 * Locks a group of lookup tables together on the authority server with a single request, and
 * releases all of them together. Lock and Unlock only act when the current state requires it, so
 * repeating either call is harmless. Disposing unlocks.
 */
using PriraTor.Core.AuthorityServer;

namespace PriraTor.Core.Data.CsvDb
{
    /// <summary>
    /// Mutex between a group of tables, that locks and unlocks them together
    /// </summary>
    public class CsvDbAuthorityServerSharedTableLock : IDisposable
    {
        public CsvDbAuthorityServerSharedTableLock(AuthorityServerContext authority_server, IList<string> table_names)
        {
            _authorityServer = authority_server;
            _tableNames = table_names;
        }

        public bool IsLocked { get; private set; }

        public void Lock()
        {
            if (!IsLocked)
            {
                _lockManager = _authorityServer.CreateResourceLockManager();
                // When LockLookupTables returns null, IsLocked stays false, so a later Lock call
                // tries again with a new lock manager.
                _tableLocks = _authorityServer.LockLookupTables(_lockManager, _tableNames)?.ToArray();
                IsLocked = _tableLocks is not null;
            }
        }

        public void Unlock()
        {
            if (IsLocked)
            {
                if (_tableLocks is not null)
                {
                    // The locks are released through the same manager that acquired them, and then
                    // both references are cleared so a later Lock starts fresh.
                    _lockManager?.ReleaseMany(_tableLocks);
                }

                _lockManager = null;
                _tableLocks = null;
                IsLocked = false;
            }
        }

        private readonly AuthorityServerContext _authorityServer;
        private ResourceLockManager? _lockManager;
        private readonly IList<string> _tableNames;
        private IList<ResourceLock>? _tableLocks;
        private bool _isDisposed;

        protected virtual void Dispose(bool disposing)
        {
            if (!_isDisposed)
            {
                if (disposing)
                {
                    // Unlock only when disposing, so server locks are never released from a
                    // finalizer path.
                    Unlock();
                }

                _isDisposed = true;
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
    }
}
