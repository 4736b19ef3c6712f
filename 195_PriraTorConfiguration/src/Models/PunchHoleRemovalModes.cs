namespace PriraTor.Configuration.Models
{
    /// <summary>
    /// Disabled is 0, so an unset field means no removal.
    /// </summary>
    public enum PunchHoleRemovalModes
    {
        Disabled,
        WhiteFill,
        BackgroundFill,

        // Names the scanner code (112) uses; a name meaning an existing setting shares its value.
        OFF = Disabled,
        Off = Disabled,
        ON_BLACK = 3,
        ON_WHITE = WhiteFill,
        PunchHoleRemoval5mm = 4,
        PunchHoleRemoval7mm = 5,
        PunchHoleRemovalNone = Disabled,

        // Names the desktop client (210) uses: an alias where the name is the same state, else a state of its own.
        NoDots = 6,
        None = Disabled,
    }
}
