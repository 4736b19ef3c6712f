/*
 * Parses a SQL Server CREATE TABLE statement into a TableMetadata of table name and columns, lets
 * callers rename the table or drop columns, and writes SQL back out. The constructor parses once,
 * and TableName, DeleteColumn and both Generate methods then share that TableInfo, so output
 * reflects earlier edits. The generated statements can create the same columns under another name
 * and copy rows between that name and the parsed table.
 */
using PriraTor.AuthorityServer.Contracts.Models;
using System.Collections.Generic;
using System;
using System.Text.RegularExpressions;
using System.Linq;

namespace PriraTor.AuthorityServer.Persistence.SqlServer
{
    public class SqlCreateTableBuilder
    {
        private readonly string _originalCreateStmt;
        public string TableName
        {
            get
            {
                return TableInfo.TableName;
            }
            set
            {
                TableInfo.TableName = value;
            }
        }
        public TableMetadata TableInfo { get; }

        /// <summary>
        /// Anchored at both ends, so the lazy columns group stops before the last closing
        /// parenthesis, and a line break inside the column list stops the match. Example: "CREATE
        /// TABLE [T] ([A] INT NOT NULL, [B] NVARCHAR(50))" gives tablename T and those two column
        /// texts.
        /// </summary>
        private Regex TableStructurePattern = new Regex(@"^CREATE TABLE\s+[\[]?(?<tablename>[A-Z0-9_ ]+)[\]]?\s+\(\s*(?<columns>.+?)\s*\)\s*$", RegexOptions.IgnoreCase);
        /// <summary>
        /// Captures either a quoted literal together with its quotes, such as 'abc', or a bare
        /// token that ends at whitespace, a comma or a quote, such as 0.
        /// </summary>
        private Regex DefaultPattern = new Regex(@"DEFAULT\s+(?<default>\'[^\']*\'|[^\'\s,]+)", RegexOptions.IgnoreCase);
        /// <summary>
        /// Names must be bracketed and the type must be one of those listed; the type text is kept
        /// as written, such as NVARCHAR(50).
        /// </summary>
        public static Regex ColumnPattern = new Regex(@"^\s*\[(?<name>[A-Z0-9_ \'\$]+)\]\s+(?<type>NVARCHAR\((MAX|\d+)\)|DATETIME|INT|DECIMAL|NUMERIC|DOUBLE|REAL)\s*(?<options>.*)$", RegexOptions.IgnoreCase);

        public SqlCreateTableBuilder(string create_stmt)
        {            
            _originalCreateStmt = create_stmt;
            TableInfo = ParseCreateStatement(create_stmt);
        }

        /// <summary>
        /// Matches the name exactly and case-sensitively, removes only the first match and returns
        /// false when there is none.
        /// </summary>
        public bool DeleteColumn(string column_name)
        {
            var column_to_delete = TableInfo.Columns.FirstOrDefault(col => col.ColumnName == column_name );
            return column_to_delete != null ? TableInfo.Columns.Remove( column_to_delete ) : false;
        }

        /// <summary>
        /// Default values are parsed and written back as DEFAULT clauses in a regenerated
        /// statement.
        /// </summary>
        public string GenerateCreateStatement(string temp_table_name = null)
        {
            string table_name = temp_table_name == null ? TableInfo.TableName : temp_table_name;
            string create_stmt = $"CREATE TABLE [{table_name}] (";
            var column_defs = new List<string>();
            foreach (var column in TableInfo.Columns)
            {
                // Only NOT NULL, UNIQUE and DEFAULT are written back; other options in the
                // original text are dropped. Example: [$$ID] INT NOT NULL becomes "[$$ID] INT NOT
                // NULL IDENTITY PRIMARY KEY".
                var column_def = $"[{column.ColumnName}] {column.ColumnType}";
                column_def += column.Required ? " NOT NULL" : ""; // matches required
                column_def += column.Unique ? " UNIQUE" : ""; // matches unique
                column_def += !string.IsNullOrEmpty(column.DefaultValue) ? $" DEFAULT {column.DefaultValue}" : ""; // matches default
                if (column.ColumnName == "$$ID") // we hardcode that all $$ID should a primary key
                {
                    column_def += " IDENTITY PRIMARY KEY";
                }
                column_defs.Add(column_def);
            }

            string end_stmt = $" )";

            return create_stmt + string.Join(", ", column_defs) + end_stmt;
        }

        public string GenerateCopyTableStatement(string from_table = null, string to_table = null)
        {
            if (from_table == null && to_table == null)
            {
                throw new ArgumentException("Both from_table and to_table cannot be null");
            }
            else if (from_table == null)
            {
                from_table = TableInfo.TableName;
            }
            else if (to_table == null)
            {
                to_table = TableInfo.TableName;
            }

            var column_names = string.Join(", ", TableInfo.Columns.Select(col => $"[{col.ColumnName}]"));
            // One column list serves both sides, so deleted columns are not copied, and the source
            // name is written without brackets. Example: to_table "T_tmp" gives "INSERT INTO
            // [T_tmp] ([A], [B]) SELECT [A], [B] FROM T".
            return $"INSERT INTO [{to_table}] ({column_names}) SELECT {column_names} FROM {from_table}";
        }

        private TableMetadata ParseCreateStatement(string create_stmt)
        {
            var table_meta = new TableMetadata();
            // A statement that does not match raises no exception; the metadata comes back with
            // nothing filled in here.
            var m = TableStructurePattern.Match(create_stmt);
            if (m.Success)
            {
                table_meta.TableName = m.Groups["tablename"].Value;

                // Splitting on every comma means a comma inside a default literal cuts that column
                // in two.
                var columns = m.Groups["columns"].Value.Split(',', StringSplitOptions.RemoveEmptyEntries);
                foreach (var col in columns)
                {
                    m = ColumnPattern.Match(col);
                    if (m.Success)
                    {
                        var column_info = new TableColumn();
                        column_info.ColumnName = m.Groups["name"].Value;
                        column_info.ColumnType = m.Groups["type"].Value;
                        var options = m.Groups["options"].Value;
                        // Unlike the regexes, these checks are case-sensitive, so a lowercase not
                        // null or unique is not recorded.
                        if (options.Contains("NOT NULL"))
                        {
                            column_info.Required = true;
                        }
                        if (options.Contains("UNIQUE"))
                        {
                            column_info.Unique = true;
                        }

                        m = DefaultPattern.Match(options);
                        if (m.Success)
                        {
                            column_info.DefaultValue = m.Groups["default"].Value;
                        }
                        table_meta.Columns.Add(column_info);
                    }
                    else
                    {
                        throw new Exception("Column name has invalid characters"); // this shouldn't happen, but just return a generic message just in case
                    }
                }
            }

            return table_meta;
        }
    }
}
