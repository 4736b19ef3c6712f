/*
 * A table lock pairs a table name with Lock, Unlock and an IsLocked flag that subclasses
 * implement. CsvDbTableLocks groups several locks and locks or unlocks each one in list order.
 * Disposing the group unlocks all of them, so a using block releases the tables.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace PriraTor.Data.CsvDb
{
    public abstract class CsvDbTableLock
    {
        public abstract bool IsLocked { get; protected set; }

        public string Name { get; }
            
        public abstract void Lock();
        
        public abstract void Unlock();

        public CsvDbTableLock(string name)
        {
            Name = name;
        }
    }

    public class CsvDbTableLocks : IDisposable
    {
        private readonly IList<CsvDbTableLock> _tableLocks;
        private bool _isDisposed;
        
        public CsvDbTableLocks(IList<CsvDbTableLock> table_locks) 
        {
            _tableLocks = table_locks;
        }
        
        public IEnumerable<string> LockedTables => _tableLocks.Select(l=> l.Name);
        
        public void Lock() 
        {
            foreach (var table_lock in _tableLocks)
            {
                table_lock.Lock();
            }
        }

        /// <summary>
        /// True for an empty group, since All holds when there are no elements.
        /// </summary>
        public bool AllLocked => _tableLocks.All(l => l.IsLocked);
        
        public void Unlock() {
            foreach (var table in _tableLocks) {
                table.Unlock();
            }
        }
            
        protected virtual void Dispose(bool disposing)
        {
            if (!_isDisposed)
            {
                if (disposing)
                {
                    Unlock();
                }
                
                // Set after unlocking, so a second Dispose does nothing.
                _isDisposed = true;
            }
        }
            
        public void Dispose()
        {
            Dispose(true);
            System.GC.SuppressFinalize(this);
        }
    }
}
