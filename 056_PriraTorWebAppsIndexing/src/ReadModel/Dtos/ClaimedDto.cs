/*
 * Claim on an item, recording which user claimed it and when, keyed by ItemId.
 */
using System;

namespace PriraTor.WebApps.Indexing.ReadModel.Dtos;

public class ClaimedDto
{
    public Guid ItemId { get; set; }
    public string UserId { get; set; }
    public DateTimeOffset Timestamp { get; set; }

    public ItemDto Item { get; set; }
}
