/*
 * Pre-processing stage settings that name a data source, a data query and an output metadata id by
 * optional values.
 */
using System;

namespace PriraTor.WebApps.Administration.Pages.Indexing.PreProcessing
{
    public class SqlQueryStage : IPreProcessorStage
    {
        /// <summary>
        /// Every instance reports this same string through Worker.
        /// </summary>
        public const string WorkerName = "PriraTor.WebApps.SqlQueryStage";

        public SqlQueryStage(Guid id)
        {
            Id = id;
        }

        /// <summary>
        /// The private setter means the id can only come from the constructor.
        /// </summary>
        public Guid Id { get; private set; }
        public string? OutputMetadataId { get; set; }
        public Guid? DataSourceId { get; set; }
        public Guid? DataQueryId { get; set; }
        public string Worker => WorkerName;
        public bool Enabled { get; set; }
        public string? ShortName { get; set; }
    }
}
