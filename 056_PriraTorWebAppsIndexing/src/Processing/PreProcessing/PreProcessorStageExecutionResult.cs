/*
 * Describes how a stage execution ended and what follows it. Every flag defaults to false, and
 * NextStage, ActionId and RouteQueueId default to null, so an executor sets only the outcomes that
 * apply. Only JobId is fixed at construction.
 */
using System;

namespace PriraTor.WebApps.Indexing.Processing.PreProcessing
{
    public class PreProcessorStageExecutionResult
    {
        public Guid JobId { get; }
        public bool External { get; set; } = false;
        public Guid? NextStage { get; set; }
        public bool Splits { get; set; }
        public bool IsError { get; set; }
        public bool IsIndexed { get; set; }
        public bool IsSkip { get; set; }
        public Guid? ActionId { get; set; }
        public Guid? RouteQueueId { get; set; }

        public PreProcessorStageExecutionResult(Guid jobId)
        {
            JobId = jobId;

        }
    }

}
