/*
 * Immutable pair naming a stage by its processor id and stage id, both fixed at construction.
 */
using System;

namespace PriraTor.WebApps.Indexing.Processing.PreProcessing
{
    public class StageRequest
    {
        public StageRequest(Guid processorId, Guid stageId)
        {
            ProcessorId = processorId;
            StageId = stageId;
        }

        public Guid ProcessorId { get; }
        public Guid StageId { get; }
    }
}
