namespace PriraTor.Kfis.Managers
{
    /// <summary>
    /// Ignore is the default; RedirectOnSubmit waits for submit before redirecting.
    /// </summary>
    public enum ValidationErrorActions
    {
        Ignore,
        Abort,
        Redirect,
        RedirectOnSubmit,
    }
}
