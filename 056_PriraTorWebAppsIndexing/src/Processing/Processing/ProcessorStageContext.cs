using System;
using PriraTor.WebApps.Administration.Pages.Indexing;
using PriraTor.WebApps.Indexing.Domain;
using PriraTor.WebApps.Indexing.Domain.Item;
using PriraTor.WebApps.Indexing.Domain.Processor;
using PriraTor.WebApps.Metadata;

namespace PriraTor.WebApps.Indexing.Processing.Processing
{
    /// <summary>
    /// Per-execution input to a stage executor: which item, which page, the stage configuration and
    /// the processor's payload.
    /// </summary>
    [Obsolete("Replaced with Processing V2")]
    public class ProcessorStageContext
    {
        public ProcessorStageContext(
            IActionConfiguration action,
            Domain.Processor.Processor processor,
            IProcessorStage stage,
            Guid itemId,
            string pageId)
        {
            Stage = stage;
            ItemId = itemId;
            // Only the processor's payload is kept; the processor and action arguments are
            // otherwise not retained.
            Payload = processor.Payload;
            PageId = pageId;
        }

        /// <summary>
        /// Page id processor is being executed for
        /// </summary>
        public string PageId { get; set; }

        /// <summary>
        /// Item the processor is being executed for
        /// </summary>
        public Guid ItemId { get; set; }

        /// <summary>
        /// The message payload for the currently executing processor 
        /// </summary>
        public ProcessPayload Payload { get; set; }

        /// <summary>
        /// The stage configuration, which each executor checks against its own stage type before
        /// use.
        /// </summary>
        public IProcessorStage Stage { get; set; }
    }
}
