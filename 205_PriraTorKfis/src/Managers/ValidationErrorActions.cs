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
        // Names Core (110) uses: new members, and aliases where the name means a member above (OpenJob redirects
        // to the handling's job at once, SpecialHandling at submit).
        AcceptAnyway = 4,
        AssignToExceptionField = 5,
        AutomaticallyProcess = 6,
        ClearErrors = 7,
        ContinueToOperatorExceptions = 8,
        OpenJob = Redirect,
        SpecialHandling = RedirectOnSubmit,

        // Names the desktop client (210) uses: redisplaying the KFI stops at the field for the operator.
        RedisplayKfi = ContinueToOperatorExceptions,
    }
}
