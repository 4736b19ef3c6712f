/*
 * Property bag for a forms pool; unlike the capture pool it has no license and an int quota.
 */
using System;

namespace PriraTor.WebApps.Administration.Infrastructure.Migrations.Migrations.Models.StorageContext.Throughput.Forms;

public class PoolDto
{
    public string Id { get; set; }

    public DateTime Expiry { get; set; }

    public int Quota { get; set; }
}
