using System.Collections.Generic;
using System.Data;

namespace PriraTor.Data.CsvDb
{
    /// <summary>
    /// Pairs a table file with the source that owns it and keeps the result of the last backing
    /// attempt.
    /// </summary>
    public class CsvDbTableSourceInfoLink
    {
        public required CsvDbTablesSource Source { get; init; }
        public required CsvDbTableFileInfo FileInfo { get; init; }
        public bool Valid { get; set; }
        public IReadOnlyList<FluentResults.IError> Errors { get; set; }
        /// <summary>
        /// Name comes from FileInfo, so it changes when a table is renamed.
        /// </summary>
        public string Name => FileInfo.Name;
    }

    /// <summary>
    /// Base class for registerable table sources.
    /// The base class should handle all reading & writing from the source.
    /// Lookups will handle backing of the data to an in memory table, call Refresh() to update the backing in the lookup.
    /// Sub-classes can stor arbitrary data about tables but must use the generic base type so we can store them in an arbitrary collection
    /// </summary>
    public abstract class CsvDbTablesSource
    {
        public CsvDbTablesSource(string id, ICsvDbTableLockFactory lock_factory)
        {
            Id = id;
            LockFactory = lock_factory;
        }

        public string Id { get; }
        public ICsvDbTableLockFactory LockFactory { get; }
        

        public abstract CsvDbTableFileInfo AddTable(string name, DataTable data);
        public abstract void SaveTable(CsvDbTableFileInfo table, DataTable data);
        public abstract FluentResults.Result<DataTable> LoadTable(CsvDbTableFileInfo table);

        public abstract void DropTable(CsvDbTableFileInfo table);

        public abstract IEnumerable<CsvDbTableFileInfo> AvailableTables();
        public abstract CsvDbTableFileInfo RenameTable(CsvDbTableFileInfo table, string new_name);
        public abstract void ExportTextTable(CsvDbTableFileInfo table, string target_path);
        public abstract void ImportTextTable(string source_path);
    }
}
