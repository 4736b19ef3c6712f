/*
 * Processor stage settings that point at a data source and a data query by optional ids; unlike
 * the pre-processing stage of this name, its Id is settable and it reports no worker.
 */
using System;

namespace PriraTor.WebApps.Administration.Pages.Indexing.Processing
{
    public class SqlQueryStage : IProcessorStage
    {
        public Guid Id { get; set; }
        public string Name { get; set; }
        public string? Alias { get; set; }
        public Guid? DataSourceId { get; set; }
        public Guid? DataQueryId { get; set; }
        public bool Cascade { get; set; }
        public Guid? NextStage { get; set; }
        public bool Index { get; set; }
        public bool Disabled { get; set; }
    }
}
