/*
 * Contract for producing table locks from a set of table names.
 */
using System.Collections.Generic;

namespace PriraTor.Data.CsvDb
{
    public interface ICsvDbTableLockFactory
    {
        IEnumerable<CsvDbTableLock> CreateLocks(IEnumerable<string> tables);
    }
}
