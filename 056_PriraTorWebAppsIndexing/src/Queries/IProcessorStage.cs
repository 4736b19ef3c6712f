/*
 * Read-only view of one processor stage, with its own Id, the StageId, status, and nullable start
 * and finish times.
 */
using PriraTor.WebApps.Indexing.Domain.Processor;
using System;
using System.Security.Claims;

namespace PriraTor.WebApps.Indexing.Queries
{
    public interface IProcessorStage
    {
        Guid Id { get; }

        Guid StageId { get; }

        DateTimeOffset? Started { get; }
        DateTimeOffset? Finished { get; }

        StageStatus Status { get; }
    }
}
