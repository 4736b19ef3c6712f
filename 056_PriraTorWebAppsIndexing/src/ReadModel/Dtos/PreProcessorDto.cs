/*
 * Pre-processing run of an item within a queue, with status, optional start and finish times and
 * its stages. Stages starts as an empty list, and ParentId is optional.
 */
using System;
using System.Collections.Generic;
using PriraTor.WebApps.Indexing.ReadModel.PreProcessing;
using NodaTime;

namespace PriraTor.WebApps.Indexing.ReadModel.Dtos;

public class PreProcessorDto
{
    public Guid Id { get; set; }
    public ItemDto Item { get; set; }
    public QueueDto Queue { get; set; }
    public Status Status { get; set; }
    public DateTimeOffset? Started { get; set; }
    public DateTimeOffset? Finished { get; set; }
    public ICollection<PreProcessorStageDto> Stages { get; set; } = new List<PreProcessorStageDto>();
    public Guid? ParentId { get; set; }
}
