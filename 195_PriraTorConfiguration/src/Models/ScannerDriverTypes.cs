namespace PriraTor.Configuration.Models
{
    /// <summary>
    /// TwainDriver is 0 and the default when unset.
    /// </summary>
    public enum ScannerDriverTypes
    {
        TwainDriver,
        IsisDriver,
        WiaDriver
    }
}
