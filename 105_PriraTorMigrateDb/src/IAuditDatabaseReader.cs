/*
 * Contract that names a database type and returns each of four audit tables as a DataTable.
 */
using System.Data;

namespace PriraTor.MigrateDb
{
    interface IAuditDatabaseReader
    {
        string DatabaseType { get; }

        DataTable QueryCompletedWork();

        DataTable QueryCurrentWork();

        DataTable QueryDeletedWork();

        DataTable QueryRoutedWork();
    }
}
