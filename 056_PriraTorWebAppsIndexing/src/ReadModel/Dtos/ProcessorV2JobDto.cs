/*
 * Job inside a V2 processor stage, keyed to its stage and processor, with a JobStatus from the
 * aggregate namespace and optional times.
 */
using System;
using PriraTor.WebApps.Indexing.Domain.Aggregates.ProcessorV2;

using NodaTime;

namespace PriraTor.WebApps.Indexing.ReadModel.Dtos;

public class ProcessorV2JobDto
{
    public Guid Id { get; set; }
    public Guid StageId { get; set; }
    public Guid ProcessorId { get; set; }
    public ProcessorV2StageDto Stage { get; set; }
    public JobStatus Status { get; set; }
    public DateTimeOffset? Started { get; set; }
    public DateTimeOffset? Finished { get; set; }
}
