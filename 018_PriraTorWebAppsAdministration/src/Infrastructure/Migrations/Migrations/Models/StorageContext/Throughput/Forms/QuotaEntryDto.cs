/*
 * Property bag for one forms quota entry, linking a pool id and a submission id to a unit count at
 * a timestamp.
 */
using System;

namespace PriraTor.WebApps.Administration.Infrastructure.Migrations.Migrations.Models.StorageContext.Throughput.Forms;

public class QuotaEntryDto
{
    public string PoolId { get; set; }

    public string SubmissionId { get; set; }

    public DateTime Timestamp { get; set; }

    public int Units { get; set; }
}
