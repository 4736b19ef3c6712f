namespace PriraTor.Configuration.Models
{
    /// <summary>
    /// TwainDriver is 0 and the default when unset.
    /// </summary>
    public enum ScannerDriverTypes
    {
        TwainDriver,
        IsisDriver,
        WiaDriver,

        // Names the desktop client (210) uses: an alias where the name is the same state, else a state of its own.
        Default = 3,
        ISIS = IsisDriver,
        Isis = IsisDriver,
        TWAIN = TwainDriver,
        Twain = TwainDriver,
        WIA = WiaDriver,
        Wia = WiaDriver,
    }
}
