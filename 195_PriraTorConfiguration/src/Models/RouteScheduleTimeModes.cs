namespace PriraTor.Configuration.Models
{
    /// <summary>
    /// Anytime is 0 and the default when unset.
    /// </summary>
    public enum RouteScheduleTimeModes
    {
        Anytime,
        WithinTime,
        OutsideTime
    }
}
