/*
 * File row of an item with its name, size and timestamps, linked back by ItemId and Item. Cached
 * is nullable.
 */
using System;
using NodaTime;

namespace PriraTor.WebApps.Indexing.ReadModel.Dtos;

public class FileDto
{
    public Guid Id { get; set; }
    public string Name { get; set; }
    public DateTimeOffset Created { get; set; }
    public DateTimeOffset Updated { get; set; }
    public DateTimeOffset? Cached { get; set; }
    public Guid ItemId { get; set; }

    public long Size { get; set; }

    public ItemDto Item { get; set; }
}
