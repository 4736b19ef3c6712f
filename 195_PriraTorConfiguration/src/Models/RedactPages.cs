namespace PriraTor.Configuration.Models
{
    /// <summary>
    /// Explicit values; RedactCurrentPage is 0 and the default when unset.
    /// </summary>
    public enum RedactPages
    {
        RedactCurrentPage = 0,
        RedactAllPages = 1,
        // Names Core (110) uses; new members.
        AllPages = RedactAllPages,
        CurrentPage = RedactCurrentPage,
    }
}
