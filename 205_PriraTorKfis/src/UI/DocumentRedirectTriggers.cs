namespace PriraTor.Kfis.UI
{
    /// <summary>
    /// Redirect causes as shown in the UI; this set has no None and no group cause.
    /// </summary>
    public enum DocumentRedirectTriggers
    {
        UserInitiated,
        FieldException,
        RegoPointException
    }
}
