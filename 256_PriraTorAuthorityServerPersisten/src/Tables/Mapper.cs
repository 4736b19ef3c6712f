using System;

using PriraTor.AuthorityServer.Contracts.Models;

namespace PriraTor.AuthorityServer.Persistence.Sqlite.Tables;

internal static class Mapper
{
    /// <summary>
    /// Fills ColumnName, ColumnType, Required and DefaultValue only; Unique stays unset.
    /// </summary>
    public static TableColumn Map(SqliteColumnInfo column_info) {
        return new TableColumn {
            ColumnName = column_info.Name,
            ColumnType = SqliteUtils.SqlValueToPriraTorType(column_info.Type, "string"),
            Required   = SqliteUtils.SqlValueToBoolean(column_info.NotNull, false),
            DefaultValue = SqliteUtils.SqlValueToString(column_info.Dflt_Value, ""),
        };
    }
}

internal class SqliteColumnInfo
{
    public string Name { get; set; }
    public string Type { get; set; }
    public bool NotNull { get; set; }
    public object Dflt_Value { get; set; }
}
