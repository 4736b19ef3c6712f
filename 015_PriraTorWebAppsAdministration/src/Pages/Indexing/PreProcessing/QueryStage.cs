/*
 * Settings for a query preprocessing stage naming a provider, a data source Guid, a data query
 * Guid, an output metadata id and a SingleResultParse flag. Id is set by the constructor, and
 * Worker always returns WorkerName.
 */
namespace PriraTor.WebApps.Administration.Pages.Indexing.PreProcessing;

public class QueryStage : IPreProcessorStage
{
    public QueryStage(Guid id)
    {
        Id = id;
    }

    public Guid Id { get; private set; }
    public string? OutputMetadataId { get; set; }
    public string? Provider { get; set; }
    public Guid? DataSourceId { get; set; }
    public Guid? DataQueryId { get; set; }
    public bool SingleResultParse { get; set; }
    
	public const string WorkerName = "PriraTor.WebApps.SqlQueryStage";
    public string Worker => WorkerName;
    public bool Enabled { get; set; }
    public string? ShortName { get; set; }
    public string? Name { get; set; }
    public bool SkipOnFailure { get; set; }
}
