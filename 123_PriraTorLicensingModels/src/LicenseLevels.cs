namespace PriraTor.Licensing.Models
{
    /// <summary>
    /// Values are explicit and 1 is unused. NotLicensed is 0, so it is the default value of the
    /// property.
    /// </summary>
    public enum LicenseLevels
    {
        NotLicensed = 0,
        Lite = 2,
        Pro = 3,
        BarcodePrinting = 4,
        Recognition = 5,
        // Names Core (110) uses; new members.
        Professional = Pro,

        // Names the desktop client (210) uses: an alias where the name is the same state, else a state of its own.
        LiteLicense = Lite,
    }
}
