using PriraTor.Configuration.Models;
using PriraTor.Primitives.Extensions;

namespace PriraTor.Routing;

public class RouteSchedules: IEnumerable<RouteSchedule>
{
    RouteScheduleTimeModes _scheduleMode;
    readonly List<string> _schedulesSetting;
    readonly List<RouteSchedule> _schedules;

    public int Count => _schedules.Count;
    public RouteSchedule this[int index] => _schedules[index];

    public RouteSchedules(RouteScheduleTimeModes schedule_mode, IEnumerable<string>? schedules_setting)
    {
        _scheduleMode = schedule_mode;
        _schedulesSetting = new(schedules_setting ?? Enumerable.Empty<string>());
        _schedules = new(_schedulesSetting.Select(setting => new RouteSchedule(setting)));
    }

    public void Add(RouteSchedule item) => _schedules.Add(item);
    public void RemoveAt(int index) => _schedules.RemoveAt(index);

    public IEnumerable<string> GetRouteSchedulesSetting() =>
        _schedules.Select(schedule => schedule.ToString());

    /// <summary>
    /// Determine if a route is scheduled
    /// </summary>
    /// <returns>TRUE if the route is scheduled to be processing files or FALSE if processing should be suspended</returns>
    public static bool IsRouteScheduled(RouteScheduleTimeModes schedule_mode, IEnumerable<string>? schedules_setting)
    {
        // If scheduling is disabled or no schedules are defined then return TRUE
        if (schedule_mode == RouteScheduleTimeModes.Disabled || !(schedules_setting?.Any() ?? false))
            return true;

        // Each setting string is parsed here, so a malformed one throws from this check.
        RouteSchedules schedules = new(schedule_mode, schedules_setting);

        // Determine the scheduling enabled state given the current list of enabled schedules
        bool in_schedule_enabled_state = false;

        switch (schedule_mode)
        {
        // Processing runs when any enabled schedule of this mode covers the current time.
        case RouteScheduleTimeModes.EnabledOnlyDuringSetSchedules:
            in_schedule_enabled_state = schedules.Any(schedule => schedule.Enabled && 
                schedule.Mode == RouteScheduleTimeModes.EnabledOnlyDuringSetSchedules &&
                schedule.IsScheduled());
            break;
        case RouteScheduleTimeModes.DisabledOnlyDuringSetSchedules:
            // Processing runs only if every enabled schedule of this mode reports it is outside
            // its blocked window, which IsScheduled returns as true once inverted; no matching
            // schedules gives true.
            in_schedule_enabled_state = schedules
                .Where(schedule => schedule.Enabled && schedule.Mode == RouteScheduleTimeModes.DisabledOnlyDuringSetSchedules)
                .All(schedule => schedule.IsScheduled());
            break;
        }

        return in_schedule_enabled_state;
    }

    public IEnumerator<RouteSchedule> GetEnumerator() => _schedules.GetEnumerator();
    System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() => _schedules.GetEnumerator();
}

public class RouteSchedule
{
    private const int FIELD_COUNT = 6;
    private const char FIELD_SEPARATOR = '|';

    public bool Enabled { get; set; }
    public RouteScheduleTimeModes Mode { get; set; }
    public int DayRange { get; set; }
    public ScheduleDays DaysInRange { get; set; }
    // Work with integer time representation in minutes from midnight to avoid ambiguity in time comparisons
    private int _startTimeMins;
    public int StartTimeMins
    {
        get => _startTimeMins;
        set => _startTimeMins = value;
    }
    public string StartTime
    {
        // Minutes from midnight become HHMM text, e.g. 570 gives 9*100+30 = "0930".
        get => (_startTimeMins / 60 * 100 + _startTimeMins % 60).ToString("D4");
        set 
        {
            int mins = Convert.ToInt32(value);

            // This bounds the number only, so a value like 0075 passes and becomes 75 minutes.
            if (mins < 0 || mins > 2359)
                throw new ArgumentOutOfRangeException("value", value, "Not a valid 24-hour time");

            // HHMM becomes minutes, e.g. 2215 gives 22*60+15 = 1335.
            _startTimeMins = (mins / 100) * 60 + (mins % 100);
        }
    }
    private int _finishTimeMins;
    /// Accept hours between 00/00 to 23/59
    public int FinishTimeMins
    {
        get => _finishTimeMins;
        set => _finishTimeMins = value;
    }
    public string FinishTime
    {
        get => (_finishTimeMins / 60 * 100 + _finishTimeMins % 60).ToString("D4");
        set
        {
            int mins = Convert.ToInt32(value);

            if (mins < 0 || mins > 2359)
                throw new ArgumentOutOfRangeException("value", value, "Not a valid 24-hour time");

            _finishTimeMins = (mins / 100) * 60 + (mins % 100);
        }
    }

    public const int DAYRANGE = 7;

    /// <summary>
    /// Initialize the routing schedule by setting the days and times from a settings string
    /// </summary>
    /// <param name="schedule_setting">A pipe separated setting string as (1/0)|(TRIGGERED/INTIMES)|(7)|DaysInRange(1-Mon/2-Tues/4-Wed/8-Thur/16-Fri/32-Sat/64-Sun)|(StartTime(0000-2359))|(FinishTime(0000-2359))</param>
    public RouteSchedule(string schedule_setting)
    {
        string[] flds = schedule_setting.Split(FIELD_SEPARATOR);
        if (flds.Length != FIELD_COUNT)
            throw new ArgumentOutOfRangeException(
                $"{nameof(schedule_setting)}", schedule_setting, $"The setting does not have the required {FIELD_COUNT} fields");
        Enabled = (flds[0] == "1");
        Mode = (RouteScheduleTimeModes)Convert.ToInt32(flds[1]);
        DayRange = Convert.ToInt32(flds[2]);
        DaysInRange = (ScheduleDays)Convert.ToInt32(flds[3]);
        // The stored fields are minutes from midnight, matching ToString, not the HHMM form.
        StartTimeMins = Convert.ToInt32(flds[4]);
        FinishTimeMins = Convert.ToInt32(flds[5]);
    }
    /// <summary>
    /// Check if the current time in the schedule is valid
    /// </summary>
    public bool IsScheduled() => IsScheduled(DateTime.Now);
    /// <summary>
    /// Check if the current time is valid
    /// </summary>
    public bool IsScheduled(DateTime time)
    {
        // A disabled schedule never blocks processing.
        if (!Enabled)
            return true;

        bool in_schedule = false;

        // Set the base comparison day to the current day so time comparison calculations can be done
        DateTime test_time = time.Date;

        // If the scheduler spans midnight then use the base day of yesterday as the currently scheduled day if time is midnight to unscheduled end time
        // ie if start time is 22:00:00 and finish time is 06:00:00 and currently the time is 02:00:00 then today is an unscheduled day
        bool scheduler_spans_midnight = (StartTimeMins >= FinishTimeMins);
        // For a 22:00 to 06:00 window at 02:00, the window belongs to the previous day. Equal
        // start and finish also count as spanning midnight, giving a full 24 hours.
        if (scheduler_spans_midnight && time < test_time.AddMinutes(FinishTimeMins))
            test_time = test_time.AddDays(-1);

        // Get schedule day value for the current scheduling range day
        var chosen_date_day = (ScheduleDays)(int)Math.Pow(2, ((int)test_time.DayOfWeek + 6) % 7);

        // If the current day is in the schedule day range then check start and end times
        if ((DaysInRange & chosen_date_day) == chosen_date_day)
        {
            // Make the start and end scheduling times (from the configured hours) for the comparison day (which is determined from the midnight date in the scheduling day)
            var low_date = test_time.AddMinutes(StartTimeMins);
            var high_date = test_time.AddMinutes(FinishTimeMins);
            // If the scheduler spans midnight then move the ending scheduled time to the following day
            if (scheduler_spans_midnight)
                high_date = high_date.AddDays(1);
            in_schedule = time.IsBetweenMinMax(low_date, high_date);
        }

        // In blocked mode the result is inverted, so true always means processing may run.
        if (Mode == RouteScheduleTimeModes.DisabledOnlyDuringSetSchedules)
            in_schedule = !in_schedule;

        return in_schedule;
    }
    public RouteSchedule(bool enabled, RouteScheduleTimeModes mode, int day_range, ScheduleDays days_in_range, int start_time, int finish_time)
    {
        Enabled = enabled;
        Mode = mode;
        DayRange = day_range;
        DaysInRange = days_in_range;
        StartTimeMins = start_time;
        FinishTimeMins = finish_time;
    }
    /// <summary>
    /// Writes the same six-field layout the string constructor reads, so a schedule survives a
    /// round trip.
    /// </summary>
    public override string ToString() => $"{(Enabled ? "1" : "0")}|{(int)Mode}|{DayRange}|{(int)DaysInRange}|{StartTimeMins}|{FinishTimeMins}";

    /// <summary>
    /// Convert separate booleans used for binding into the ScheduleDays enum
    /// </summary>
    public static ScheduleDays ScheduleDaysFromFlags(bool mon, bool tues, bool wed, bool thur, bool fri, bool sat, bool sun)
        => (ScheduleDays)
              ((mon  ? (int)ScheduleDays.Monday    : 0) + 
              (tues  ? (int)ScheduleDays.Tuesday   : 0) + 
              (wed   ? (int)ScheduleDays.Wednesday : 0) + 
              (thur  ? (int)ScheduleDays.Thursday  : 0) + 
              (fri   ? (int)ScheduleDays.Friday    : 0) + 
              (sat   ? (int)ScheduleDays.Saturday  : 0) + 
              (sun   ? (int)ScheduleDays.Sunday    : 0));

}
/// <summary>
/// Equality ignores case, but the hash uses the default case-sensitive string hash, so uids
/// differing only in case can hash apart.
/// </summary>
public struct RouteUid: IEquatable<RouteUid>
{
    public RouteUid(string uid) 
    {
        Value = uid;
    }

    public string Value {get;}

    public static implicit operator string(RouteUid uid) => uid.Value;
    public static implicit operator RouteUid(string uid) => new(uid);

    public static bool operator==(RouteUid left, RouteUid right)=> left.Equals(right);
    public static bool operator!=(RouteUid left, RouteUid right) => !(left == right);

    public override string ToString() =>Value;
    public override bool Equals(object? obj)
    {
        if(obj is RouteUid uid)
            return Equals(uid);

        return false;
    }
    public bool Equals(RouteUid other) => string.Equals(Value, other.Value, StringComparison.OrdinalIgnoreCase);
    public override int GetHashCode() => -1937169414 + EqualityComparer<string>.Default.GetHashCode(Value);
}
