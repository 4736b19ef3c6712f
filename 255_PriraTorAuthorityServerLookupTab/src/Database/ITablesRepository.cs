/*
 * Declares the table storage operations that TablesController delegates to, covering table
 * metadata, columns, rows, bulk uploads of parsed CSV, and queries. The controller treats a false
 * from DropTable or DeleteTableRow as a missing target, while it leaves UpdateWholeTable's Boolean
 * unread.
 */
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Data;
using PriraTor.AuthorityServer.Contracts.Models;
using Microsoft.AspNetCore.WebUtilities;
using PriraTor.Data;

namespace PriraTor.AuthorityServer.LookupTables.Database
{
    public interface ITablesRepository
    {
        IList<string> GetTableNames();
        IList<TableMetadata> GetTableMetadata();
        TableMetadata GetTableMetadata(int table_id);
        TableData GetTableData(int table_id);
        TableMetadata CreateTable(string table_name);
        TableMetadata AlterColumn(int table_id, TableColumn column, string new_column_name);
        Boolean DropTable(int table_id);
        TableMetadata AddColumnToTable(int table_id,string column_name, string column_type, bool is_required, bool is_unique);
        TableMetadata DeleteColumnFromTable(int table_id, string column_name);
        TableRow AddOrUpdateTableRow(int table_id, TableRow row);
        Boolean UpdateWholeTable(int table_id, List<TableRow> rows);
        Boolean DeleteTableRow(int table_id, int row_id);
        TableMetadata UploadTableData(int table_id, DataTable data_table);
        /// <summary>
        /// The parameters are name and value string pairs, passed through unchanged from the query
        /// request.
        /// </summary>
        DataTable QueryTables(string table_name, string query, List<KeyValuePair<string, string>> parameters);
    }
}
