/*
 * Event holding just the Guid of the retried stage; StageId stays publicly settable.
 */
using System;

namespace PriraTor.WebApps.Indexing.Domain.PreProcessor.Events
{
    public class StageRetried
    {
        public StageRetried(Guid stageId)
        {
            StageId = stageId;
        }

        public Guid StageId { get; set; }
    }
}
