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
        // Names Core (110) uses; new members.
        AcceptAnyway = 4,
        AssignToExceptionField = 5,
        AutomaticallyProcess = 6,
        ClearErrors = 7,
        ContinueToOperatorExceptions = 8,
        OpenJob = 9,
        SpecialHandling = 10,

        // Names the desktop client (210) uses: an alias where the name is the same state, else a state of its own.
        RedisplayKfi = 11,
    }
}
