/*
 * Read-only view of a processor: id, item id, status, stages, and nullable start and finish times.
 */
using PriraTor.WebApps.Indexing.Domain.Processor;
using PriraTor.WebApps.Indexing.ReadModel.PreProcessing;
using System;
using System.Collections.Generic;
using System.Security.Claims;

namespace PriraTor.WebApps.Indexing.Queries
{
    public interface IProcessor
    {
        Guid Id { get; }

        DateTimeOffset? Started { get; }
        DateTimeOffset? Finished { get; }

        ProcessorStatus Status { get; }

        Guid ItemId { get; }

        IEnumerable<IProcessorStage> Stages { get; }
    }
}
