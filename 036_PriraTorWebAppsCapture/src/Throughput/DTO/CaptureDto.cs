/*
 * Holds one capture's fields, matching the Captures columns plus an optional File; default! only
 * silences nullable warnings, so strings start null.
 */
using System;

namespace PriraTor.WebApps.Capture.Throughput.DTO;

class CaptureDto
{
    public string Id { get; set; } = default!;
    public string Pool { get; set; } = default!;
    public string User { get; set; } = default!;
    public string Device { get; set; } = default!;
    public string? File { get; set; } = default!;
    public int Units { get; set; }
    public DateTimeOffset Timestamp { get; set; }
}
