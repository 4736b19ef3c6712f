namespace PriraTor.AuthorityServer.Authorisation;

public static class LookupTablesPermissions
{
    /// <summary>
    /// Exact permission required to read.
    /// </summary>
    public const string Read = "LookupTables.Read";

    /// <summary>
    /// Exact permission required to modify.
    /// </summary>
    public const string Modify = "LookupTables.Modify";

    /// <summary>
    /// Exact permission required to modify table data only.
    /// </summary>
    public const string ModifyData = "LookupTables.Data.Write";
}
