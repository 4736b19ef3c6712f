/*
 * Processor run from the V2 types on an item and queue, with an ActionId, status, optional times,
 * an Indexed flag and its stages. Stages starts as an empty list.
 */
using System;
using System.Collections.Generic;
using PriraTor.WebApps.Indexing.Domain.ProcessorV2;


namespace PriraTor.WebApps.Indexing.ReadModel.Dtos;

public class ProcessorV2Dto
{
    public Guid Id { get; set; }
    public Guid ActionId { get; set; }
    public ItemDto Item { get; set; }
    public QueueDto Queue { get; set; }

    public Status Status { get; set; }
    public DateTimeOffset? Started { get; set; }
    public DateTimeOffset? Finished { get; set; }
    public bool Indexed { get; set; }

    public ICollection<ProcessorV2StageDto> Stages { get; set; } = new List<ProcessorV2StageDto>();
}
