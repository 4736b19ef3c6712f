/*
 * Property bag for one indexing quota entry, linking a pool id and a processor id to a unit count
 * at a timestamp.
 */
using System;

namespace PriraTor.WebApps.Administration.Infrastructure.Migrations.Migrations.Models.StorageContext.Throughput.Indexing;

public class QuotaEntryDto
{
    public string PoolId { get; set; }

    public string ProcessorId { get; set; }

    public DateTime Timestamp { get; set; }

    public int Units { get; set; }
}
