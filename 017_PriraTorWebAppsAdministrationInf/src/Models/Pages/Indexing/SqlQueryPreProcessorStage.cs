using System;

namespace PriraTor.WebApps.Administration.Infrastructure.Models.Pages.Indexing
{
    public class SqlQueryPreProcessorStage : StageProcessor
    {
        /// <summary>
        /// Target Metadata Id - Place query output value into this metadata
        /// </summary>
        public string OutputMetadataId { get; set; }

        /// <summary>
        /// Nullable like the action stage, so an unset source or query is null.
        /// </summary>
        public Guid? DataSourceId { get; set; }

        public Guid? DataQueryId { get; set; }

    }
}
