/*
 * Property bag for an indexing pool with a DateTime expiry and an int quota, shaped like the forms
 * pool.
 */
using System;

namespace PriraTor.WebApps.Administration.Infrastructure.Migrations.Migrations.Models.StorageContext.Throughput.Indexing;

public class PoolDto
{
    public string Id { get; set; }

    public DateTime Expiry { get; set; }

    public int Quota { get; set; }
}
