/*
 * Stage processor model whose Id always returns the constant "sqlQuery", so every instance reports
 * the same id; it also carries an output metadata id and optional data source and query Guids.
 */
namespace PriraTor.WebApps.Administration.API.Models.Apps.Indexing.Processors;

public class SqlQueryProcessor : StageProcessor
{
    public const string ProcessorId = "sqlQuery";

    public override string Id => ProcessorId;

    public string OutputMetadataId { get; set; }

    public Guid? DataSourceId { get; set; }

    public Guid? DataQueryId { get; set; }
}
