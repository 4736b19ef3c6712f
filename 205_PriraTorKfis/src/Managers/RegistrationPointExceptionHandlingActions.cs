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
        // Names Core (110) uses; new members.
        ContinueToOperatorExceptions = 2,
        OpenJob = 3,
    }
}
