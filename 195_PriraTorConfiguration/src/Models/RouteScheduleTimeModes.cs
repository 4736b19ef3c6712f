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

        // Names the desktop client (210) uses: an alias where the name is the same state, else a state of its own.
        Exclude = OutsideTime,
        Include = WithinTime,
    }
}
