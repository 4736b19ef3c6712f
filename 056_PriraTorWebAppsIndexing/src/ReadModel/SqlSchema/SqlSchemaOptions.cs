namespace PriraTor.WebApps.Indexing.ReadModel.SqlSchema
{
    /// <summary>
    /// Options for the read-model store kept in its own schema (IndexingRead) of a SQL Server database.
    /// </summary>
    public class SqlSchemaOptions
    {
        public string? ConnectionString { get; set; }
    }
}
