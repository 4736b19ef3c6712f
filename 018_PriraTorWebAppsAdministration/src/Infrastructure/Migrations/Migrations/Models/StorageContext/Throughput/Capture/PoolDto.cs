/*
 * Property bag for a capture pool with a license string, a DateTime expiry and a long quota.
 */
using System;

namespace PriraTor.WebApps.Administration.Infrastructure.Migrations.Migrations.Models.StorageContext.Throughput.Capture;

public class PoolDto
{
    public string Id { get; set; }

    public string License { get; set; }

    public DateTime Expiry { get; set; }

    public long Quota { get; set; }
}
