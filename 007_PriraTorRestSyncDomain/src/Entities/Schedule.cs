/*
 * A project's run schedule: enabled flag, type, and start hour and minute. CreateNew and
 * CloneAsNew assign fresh Ids, and CloneAsNew also moves the copy to another project.
 */
using System;
using PriraTor.RestSync.Domain.Enums;

namespace PriraTor.RestSync.Domain.Entities;

public class Schedule : Entity
{
    public Guid ProjectId { get; set; }

    public bool Enabled { get; set; }

    /// <summary>
    /// Daily is the only defined value, so it is also the default.
    /// </summary>
    public ScheduleTypes Type { get; set; }

    public int StartAtHour { get; set; }

    public int StartAtMinute { get; set; }

    #pragma warning disable CS8618
    private Schedule() { }
    #pragma warning restore CS8618

    public Schedule(Guid id, Guid project_id)
    {
        Id = id;
        ProjectId = project_id;
    }

    public static Schedule CreateNew(Guid project_id)
    {
        return new Schedule(Guid.NewGuid(), project_id);
    }

    public Schedule DeepClone()
    {
        // All members are value types, so MemberwiseClone gives an independent copy.
        return (Schedule)MemberwiseClone();
    }

    public Schedule CloneAsNew(Guid project_id)
    {
        var clone = DeepClone();
        clone.Id = Guid.NewGuid();
        clone.ProjectId = project_id;
        return clone;
    }
}
