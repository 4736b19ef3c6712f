/*
 * Holds one table column's name, data type, nullability text and default value as plain settable
 * properties.
 */
namespace PriraTor.AuthorityServer.Persistence.SqlServer
{
    internal class SqlServerColumnInfo
    {
        public string Column_Name { get; set; }
        public string Data_Type { get; set; }
        public string Is_Nullable { get; set; }
        public object Column_Default { get; set; }
    }
}
