/*
 * One entry in a project's schedule list. Only Daily exists, with a start time given by
 * StartAtHour and StartAtMinute. Both are plain ints with no range check, so a value such as 25 or
 * -1 is stored as given. Enabled defaults to false.
 */
namespace PriraTor.RestSync.Api.Models;

public class ScheduleModel : ModelBase
{
    private Guid _id;
    private bool _enabled;
    private ScheduleTypes _type;
    private int _startAtHour;
    private int _startAtMinute;

    public Guid Id
    {
        get => _id;
        set => SetValueProperty(ref _id, value);
    }

    public bool Enabled
    {
        get => _enabled;
        set => SetValueProperty(ref _enabled, value);
    }

    public ScheduleTypes Type
    {
        get => _type;
        set => SetValueProperty(ref _type, value);
    }

    public int StartAtHour
    {
        get => _startAtHour;
        set => SetValueProperty(ref _startAtHour, value);
    }

    public int StartAtMinute
    {
        get => _startAtMinute;
        set => SetValueProperty(ref _startAtMinute, value);
    }
}
