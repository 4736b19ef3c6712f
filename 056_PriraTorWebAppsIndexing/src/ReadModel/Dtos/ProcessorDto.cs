/*
 * Processing run of an item with a ProcessorStatus, optional start and finish times and its
 * stages. Stages starts as an empty list, so it is not null on a new instance.
 */
using System;
using System.Collections.Generic;
using PriraTor.WebApps.Indexing.Domain.Processor;
using NodaTime;


namespace PriraTor.WebApps.Indexing.ReadModel.Dtos;

public class ProcessorDto
{
    public Guid Id { get; set; }
    public ItemDto Item { get; set; }
    public ProcessorStatus Status { get; set; }
    public DateTimeOffset? Started { get; set; }
    public DateTimeOffset? Finished { get; set; }
    public ICollection<ProcessorStageDto> Stages { get; set; } = new List<ProcessorStageDto>();
}
