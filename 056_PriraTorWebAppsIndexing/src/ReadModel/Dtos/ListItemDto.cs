/*
 * Row placing an item in a queue, with optional pre-processor and split job ids and a split job
 * time.
 */
using System;


namespace PriraTor.WebApps.Indexing.ReadModel.Dtos;

public class ListItemDto
{
    public Guid QueueId { get; set; }
    public Guid ItemId { get; set; }
    public Guid? PreProcessorId { get; set; }
    public Guid? SplitJobId { get; set; }

    public QueueDto Queue { get; set; }

    public ItemDto Item { get; set; }
    
    public DateTimeOffset? SplitJobTime { get; set; }
}
