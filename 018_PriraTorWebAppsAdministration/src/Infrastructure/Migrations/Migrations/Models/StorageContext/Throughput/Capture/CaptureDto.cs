/*
 * Property bag for one capture record tied by string to a pool, user, device and file, with a unit
 * count and a DateTime timestamp.
 */
using System;

namespace PriraTor.WebApps.Administration.Infrastructure.Migrations.Migrations.Models.StorageContext.Throughput.Capture;

public class CaptureDto
{
    public string Pool { get; set; }

    public string User { get; set; }

    public string Device { get; set; }

    public string File { get; set; }

    public int Units { get; set; }

    public DateTime Timestamp { get; set; }
}
