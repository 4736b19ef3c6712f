using System;

namespace PriraTor.RestSync.ImportExport.Models;

/// <summary>
/// When a project runs: enabled flag, schedule type, start hour and start minute.
/// </summary>
public class Schedule
{
    public Guid Id { get; set; }
    public bool Enabled { get; set; }
    public ScheduleTypes Type { get; set; }
    public int StartAtHour { get; set; }
    public int StartAtMinute { get; set; }
}
