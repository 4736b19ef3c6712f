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

        // Names the desktop client (210) uses: an alias where the name is the same state, else a state of its own.
        All = RedactAllPages,
        Current = RedactCurrentPage,
    }
}
