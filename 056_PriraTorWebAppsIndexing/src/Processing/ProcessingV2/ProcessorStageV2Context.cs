/*
 * Carries one stage run's inputs to its executor. These are the job id returned when the stage
 * started, plus the ids, metadata and file selection the scheduler captured at scheduling time,
 * copied field by field in its buildContext. Nothing here is computed.
 */
using System;
using PriraTor.WebApps.Indexing.Domain.Item.Events;
using PriraTor.WebApps.Metadata;

namespace PriraTor.WebApps.Indexing.Processing.ProcessingV2
{
    public class ProcessorStageV2Context
    {
        public Guid JobId { get; set; }
        public Guid ItemId { get; set; }
        public Guid FileId { get; set; }
        public Guid StageId { get; set; }
        public Guid ProcessorId { get; set; }
        public Guid SessionId { get; set; }
        public string UserId { get; set; }
        public IReadOnlyMetadataCollection Metadata { get; set; }
        public IReadOnlyMetadataCollection Frontends { get; set; }
        public IReadOnlyMetadataCollection Stages { get; set; }
        public FileSelection FileSelection { get; set; }
        public string PageId { get; set; }
        public Guid QueueId { get; set; }
        public Guid ActionId { get; set; }
    }
}
