/*
 * Turns one SQL Server column description into a TableColumn, translating its data type and
 * default value through SqlServerUtils.
 */
using PriraTor.AuthorityServer.Contracts.Models;

namespace PriraTor.AuthorityServer.Persistence.SqlServer.Mappers;

internal static class TablesMapper
{
    public static TableColumn Map(SqlServerColumnInfo column_info)
    {
        // Required is true only when Is_Nullable equals "NO" exactly, so "YES", null or a
        // lowercase "no" all give false.
        var info = new TableColumn()
        {
            ColumnName = column_info.Column_Name,
            ColumnType = SqlServerUtils.SqlValueToPriraTorType(column_info.Data_Type, "string"),
            Required = column_info.Is_Nullable == "NO",
            DefaultValue = SqlServerUtils.SqlValueToString(column_info.Column_Default, "")
        };

        return info;
    }
}
