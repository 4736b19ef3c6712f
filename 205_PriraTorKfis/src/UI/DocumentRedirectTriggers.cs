namespace PriraTor.Kfis.UI
{
    /// <summary>
    /// Redirect causes as shown in the UI; this set has no None and no group cause.
    /// </summary>
    public enum DocumentRedirectTriggers
    {
        UserInitiated,
        FieldException,
        RegoPointException,

        // Names the desktop client (210) uses: an alias where the name is the same state, else a state of its own.
        DataException = 3,
        Exception = FieldException,
        RegoException = 4,
    }
}
