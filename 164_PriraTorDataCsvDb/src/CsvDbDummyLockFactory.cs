/*
 * Supplies locks that only set and clear an in-memory flag, so locking through them never waits
 * and never blocks other users of a table. CreateLocks makes one lock per table name, lazily, as
 * the sequence is enumerated.
 */
using System.Collections.Generic;
using System.Linq;

namespace PriraTor.Data.CsvDb
{
    public class CsvDbDummyLockFactory : ICsvDbTableLockFactory
    {
        public IEnumerable<CsvDbTableLock> CreateLocks(IEnumerable<string> tables)
            => tables.Select(t => new CsvDbDummyLock(t));
    }

    public class CsvDbDummyLock : CsvDbTableLock
    {
        public CsvDbDummyLock(string name) : base(name)
        {
        }

        public override bool IsLocked { get; protected set; } = false;
        public override void Lock() => IsLocked = true;

        public override void Unlock() => IsLocked = false;
    }
}
