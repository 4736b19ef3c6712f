namespace PriraTor.Kfis.Managers
{
    /// <summary>
    /// Ignore is the default, so registration point failures are ignored unless redirect is
    /// configured.
    /// </summary>
    public enum RegistrationPointExceptionHandlingActions
    {
        Ignore,
        Redirect,
    }
}
