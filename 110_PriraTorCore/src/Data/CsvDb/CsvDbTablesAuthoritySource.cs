/*
 * Provides lookup tables whose reads come from a local cache and whose saves go both to that cache
 * and to the authority server. Listing tables first asks the TablesManager to refresh the table
 * files, then reports what the cache holds. Export goes to the cache. Adding, dropping, renaming
 * and importing throw NotImplementedException.
 */
using System.Data;
using PriraTor.AuthorityServer.Contracts.Models;
using PriraTor.Core.AuthorityServer;
using PriraTor.Data.CsvDb;
using FluentResults;

namespace PriraTor.Core.Data.CsvDb;

public class CsvDbTablesAuthoritySource : CsvDbTablesSource, IDisposable
{
    public CsvDbTablesAuthoritySource(string id, TablesManager manager, CsvDbTablesSource local_cache,
        ICsvDbTableLockFactory lock_factory) : base(id, lock_factory)
    {
        _localCache = local_cache;
        _tablesManager = manager;
    }

    public override CsvDbTableFileInfo AddTable(string name, DataTable data)
    {
        throw new NotImplementedException("CsvDbTablesAuthoritySource does not currently support adding tables");
    }

    public override IEnumerable<CsvDbTableFileInfo> AvailableTables()
    {
        // Refreshing first lets the cache pick up server-side changes before listing; when no
        // manager is set, the cache is listed as it is.
        _tablesManager?.RefreshTableFiles();
        return _localCache.AvailableTables();
    }

    public override void DropTable(CsvDbTableFileInfo table)
    {
        throw new NotImplementedException("CsvDbTablesAuthoritySource does not currently support dropping tables");
    }

    public override Result<DataTable>
        LoadTable(CsvDbTableFileInfo table) => _localCache.LoadTable(table);

    public override CsvDbTableFileInfo RenameTable(CsvDbTableFileInfo table, string new_name)
    {
        throw new NotImplementedException("CsvDbTablesAuthoritySource does not currently support renaming tables");
    }

    /// <summary>
    /// The local save runs first, so if it throws, the server is never sent the table.
    /// </summary>
    public override void SaveTable(CsvDbTableFileInfo table, DataTable data)
    {
        _localCache.SaveTable(table, data);
        // The whole table is sent each time, not just the changed rows.
        _tablesManager.UpdateWholeTable(table.Name, ConvertDataTableToTableRows(data));
    }

    public override void ExportTextTable(CsvDbTableFileInfo table, string target_path)
    {
        _localCache.ExportTextTable(table, target_path);
    }

    public override void ImportTextTable(string source_path)
    {
        throw new NotImplementedException("CsvDbTablesAuthoritySource does not currently support importing tables");
    }

    /// <summary>
    /// Turns each DataRow into a TableRow: RowID counts from 0 in row order and each cell becomes a
    /// column name and string pair. For example, a table with 2 rows and 3 columns gives TableRows
    /// 0 and 1 with three values each. A DBNull cell becomes an empty string, because
    /// DBNull.ToString returns one.
    /// </summary>
    private static TableRow[] ConvertDataTableToTableRows(DataTable table)
    {
        if (table is null)
        {
            return [];
        }

        var column_indexes = Enumerable.Range(0, table.Columns.Count).ToList();

        // The lambda captures this counter and increments it as rows are projected, and ToArray
        // enumerates just once, so each row gets a single ID.
        var row_index = 0;
        return table.Rows.Cast<DataRow>()
                    .Select(row => new TableRow
                    {
                        RowID = row_index++,
                        Data = column_indexes.Select(c => new TableDataValue
                                             {
                                                 ColumnName = table.Columns[c].ColumnName,
                                                 Value = (row[c] ?? string.Empty).ToString() ?? string.Empty
                                             })
                                             .ToList()
                    })
                    .ToArray();
    }

    private readonly CsvDbTablesSource _localCache;
    private readonly TablesManager? _tablesManager;
    private bool _isDisposed;

    /// <summary>
    /// Disposes the local cache when it is disposable; the TablesManager is not disposed here.
    /// </summary>
    protected virtual void Dispose(bool disposing)
    {
        if (!_isDisposed)
        {
            if (disposing)
            {
                (_localCache as IDisposable)?.Dispose();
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
