/*
 * Queue with a name, type and status, plus the items, V2 processors and pre-processors that belong
 * to it. All three collections start as empty lists. GetQueueByNameQuery filters on TypeId, Status
 * and Name.
 */
using PriraTor.WebApps.Indexing.ReadModel.Enums;
using System;
using System.Collections.Generic;
using PriraTor.WebApps.Metadata;

namespace PriraTor.WebApps.Indexing.ReadModel.Dtos;

public class QueueDto
{
    public Guid Id { get; set; }
    public string Name { get; set; }
    public Guid TypeId { get; set; }
    public QueueStatus Status { get; set; }
    public ICollection<ItemDto> Items { get; set; } = new List<ItemDto>();
    public ICollection<ProcessorV2Dto> ProcesorsV2 { get; set; } = new List<ProcessorV2Dto>();
    public ICollection<PreProcessorDto> PreProcessors { get; set; } = new List<PreProcessorDto>();
}
