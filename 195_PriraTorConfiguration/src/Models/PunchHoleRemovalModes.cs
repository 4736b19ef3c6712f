namespace PriraTor.Configuration.Models
{
    /// <summary>
    /// Disabled is 0, so an unset field means no removal.
    /// </summary>
    public enum PunchHoleRemovalModes
    {
        Disabled,
        WhiteFill,
        BackgroundFill
    }
}
