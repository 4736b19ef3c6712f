/*
 * Exception that carries the processor, stage and item ids as strings; its constructor passes no
 * message to the base Exception.
 */
using System;

namespace PriraTor.WebApps.Indexing.Processing.Processing
{
    [Obsolete("Replaced with Processing V2")]
    internal class ProcessingStageException : Exception
    {
        public string ProcessorId { get; }
        public string StageId { get; }
        public string ItemId { get; }

        public ProcessingStageException(
            string processorId,
            string stageId,
            string itemId
        )
        {
            ProcessorId = processorId;
            StageId = stageId;
            ItemId = itemId;
        }
    }
}
