/*
 * Parses one SQLite CREATE TABLE statement into a TableMetadata, lets callers edit it, and writes
 * it back out as SQL. The constructor parses at once, so TableInfo is filled before any other
 * call, and TableName, DeleteColumn and direct edits of TableInfo.Columns all change that same
 * object. GenerateCreateStatement and GenerateCopyTableStatement both read the current column
 * list, so a table created under a temporary name and a copy statement built after the same edits
 * agree on which columns exist.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using PriraTor.AuthorityServer.Contracts.Models;

namespace PriraTor.AuthorityServer.Persistence.Sqlite;

public class SqlCreateTableBuilder
{
    private readonly string _originalCreateStmt;

    /// <summary>
    /// The pattern is anchored at both ends and has no RegexOptions.Singleline, so a statement with
    /// line breaks does not match and the parse returns metadata with no name or columns. For
    /// "CREATE TABLE [Responses] ( [$$ID] INTEGER NOT NULL, [Template] TEXT )", tablename is
    /// "Responses" and columns is "[$$ID] INTEGER NOT NULL, [Template] TEXT", because the lazy
    /// group must still reach the final ")".
    /// </summary>
    private System.Text.RegularExpressions.Regex TableStructurePattern =
        // CREATE TABLE [Responses] ( [$$ID] INTEGER NOT NULL, [Template] TEXT, )
        // 1. create table  may optionally enclose in [Tbl]
        // 2. group TableName
        // 3. group Columns
        new System.Text.RegularExpressions.Regex(@"^CREATE TABLE\s+[\[]?(?<tablename>[A-Z0-9_ ]+)[\]]?\s+\(\s*(?<columns>.+?)\s*\)\s*$", 
            RegexOptions.IgnoreCase);

    /// <summary>
    /// The name must be bracketed and the type must be one of the seven listed words, so "[Name]
    /// VARCHAR(256)" does not match. Everything after the type, such as "NOT NULL UNIQUE DEFAULT
    /// ''", lands in options.
    /// </summary>
    public static Regex ColumnPattern =
        // [Desc] TEXT NOT NULL UNIQUE DEFAULT ''
        // 1. may optionally be enlosed in []
        // 2. 'Group Name'
        // 3. column type
        // 4. group options 
        new System.Text.RegularExpressions.Regex(@"^\s*\[(?<name>[A-Z0-9_ \'\$]+)\]\s+(?<type>TEXT|DATETIME|INTEGER|DECIMAL|NUMERIC|DOUBLE|REAL)\s*(?<options>.*)$",
            RegexOptions.IgnoreCase);
    /// <summary>
    /// Captures either a whole single-quoted literal with its quotes, as "''", or an unquoted token
    /// up to whitespace or a comma, as "0". GenerateCreateStatement writes this text back verbatim.
    /// </summary>
    private System.Text.RegularExpressions.Regex DefaultPattern =
        // NOT NULL UNIQUE DEFAULT ''"
        new System.Text.RegularExpressions.Regex(@"DEFAULT\s+(?<default>\'[^\']*\'|[^\'\s,]+)", RegexOptions.IgnoreCase);

    public string TableName
    {
        get { return TableInfo.TableName; }
        set { TableInfo.TableName = value; }
    }

    public TableMetadata TableInfo { get; }
    
    public SqlCreateTableBuilder(string create_stmt)
    {
        _originalCreateStmt = create_stmt;
        TableInfo = ParseCreateStatement(create_stmt);
    }

    public bool DeleteColumn(string column_name)
    {
        var column = TableInfo.Columns.FirstOrDefault(col => col.ColumnName == column_name);
        if (column != null) {
            return TableInfo.Columns.Remove(column);
        }
        return false;
    }

    public string GenerateCreateStatement(string temp_table_name = null)
    {
        var table_name = (temp_table_name == null) ? TableInfo.TableName : temp_table_name;
        var sql = $"CREATE TABLE [{table_name}] (";
        var items = new List<string>();
        foreach(var col in TableInfo.Columns) {
            string line = "[" + col.ColumnName + "] " + col.ColumnType;
            line += (col.Required ? " NOT NULL" : "");
            line += (col.Unique ? " UNIQUE" : "");

            // The parser does not keep PRIMARY KEY. It is added back only when the line so far is
            // exactly "[$$ID] INTEGER", so a $$ID column that is NOT NULL or UNIQUE, or whose type
            // is in another case, gets no PRIMARY KEY.
            line += (line == "[$$ID] INTEGER" ) ? "  PRIMARY KEY" : "";
            line += string.IsNullOrEmpty(col.DefaultValue) ? "" : " DEFAULT " + col.DefaultValue;
            items.Add(line);
        }
        var end_sql = " )";
        return sql + String.Join(", ", items) + end_sql;
    }

    /// <summary>
    /// At least one table name must be given. A missing name defaults to TableInfo.TableName, and
    /// when both names are given, neither is replaced. The same column list is used for INSERT and
    /// SELECT, so columns removed by DeleteColumn are left out of the copy.
    /// </summary>
    public string GenerateCopyTableStatement(string from_table = null, string to_table = null)
    {
        if (from_table == null && to_table == null) {
            throw new ArgumentException("Both from_table and to_table cannot be null");
        }
        if (from_table == null) {
            from_table = TableInfo.TableName;
        } else if (to_table == null) {
            to_table = TableInfo.TableName;
        }

        var items = string.Join(", ", TableInfo.Columns.Select(col => "[" + col.ColumnName + "]"));
        return $"INSERT INTO [{to_table}] ({items}) SELECT {items} FROM {from_table}";
    }

    private TableMetadata ParseCreateStatement(string create_stmt)
    {
        TableMetadata metadata = new TableMetadata();

        var structure_pattern = TableStructurePattern.Match(create_stmt);
        if (structure_pattern.Success)
        {
            metadata.TableName = structure_pattern.Groups["tablename"].Value;
            var columns = structure_pattern.Groups["columns"].Value;
            foreach(var col in columns.Split(new char[] { ','}, StringSplitOptions.RemoveEmptyEntries))
            {
                structure_pattern = ColumnPattern.Match(col);
                if (structure_pattern.Success)
                {
                    var column = new TableColumn();
                    column.ColumnName = structure_pattern.Groups["name"].Value;
                    column.ColumnType = structure_pattern.Groups["type"].Value;
                    // look for options
                    var options = structure_pattern.Groups["options"].Value;
                    if (options.Contains("NOT NULL"))
                    {
                        column.Required = true;
                    }
                    if (options.Contains("UNIQUE"))
                    {
                        column.Unique = true;
                    }
                    structure_pattern = DefaultPattern.Match(options);
                    if (structure_pattern.Success)
                    {
                        column.DefaultValue = structure_pattern.Groups["default"].Value;
                    }
                    metadata.Columns.Add(column);
                }
                else
                {
                    // Any fragment that fails ColumnPattern ends the parse here, including one
                    // with an unlisted type or an unbracketed name.
                    throw new Exception("Column name has invalid characters");
                }
            }
        }
        return metadata;
    }
}
