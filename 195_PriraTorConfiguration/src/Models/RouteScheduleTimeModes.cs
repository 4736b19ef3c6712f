namespace PriraTor.Configuration.Models
{
    /// <summary>
    /// Anytime is 0 and the default when unset.
    /// </summary>
    public enum RouteScheduleTimeModes
    {
        Anytime,
        WithinTime,
        OutsideTime,

        // Names used by callers in other files; an alias only where the name says the same member.
        Disabled = 3,
        DisabledOnlyDuringSetSchedules = 4,
        EnabledOnlyDuringSetSchedules = 5,
    }
}
