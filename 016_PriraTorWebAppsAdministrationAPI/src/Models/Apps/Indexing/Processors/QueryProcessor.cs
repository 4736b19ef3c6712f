/*
 * Stage settings for a stored data query. Provider defaults to the System.Data.SqlClient invariant
 * name, and the nullable ids stay null until they are chosen.
 */
namespace PriraTor.WebApps.Administration.API.Models.Apps.Indexing.Processors;

public class QueryProcessor : StageProcessor
{
    public const string ProcessorId = "sqlQuery";

    public override string Id => ProcessorId;

    public string Provider { get; set; } = "System.Data.SqlClient";
    public string OutputMetadataId { get; set; }
    public Guid? DataSourceId { get; set; }
    public Guid? DataQueryId { get; set; }
    public bool SingleResultParse { get; set; }
}
