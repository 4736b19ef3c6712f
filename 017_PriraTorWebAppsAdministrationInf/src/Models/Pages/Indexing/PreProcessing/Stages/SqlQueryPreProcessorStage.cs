/*
 * Processor settings naming a data source and query by nullable ids, an output metadata id, and a
 * single-result flag. Provider starts as "System.Data.SqlClient".
 */
using System;

namespace PriraTor.WebApps.Administration.Infrastructure.Models.Pages.Indexing.PreProcessing.Stages;

public class SqlQueryPreProcessorStage : StageProcessor
{
    public string OutputMetadataId { get; set; }
    public Guid? DataSourceId { get; set; }
    public Guid? DataQueryId { get; set; }
    public bool SingleResultParse { get; set; }
    public string Provider { get; set; } = "System.Data.SqlClient";
}
