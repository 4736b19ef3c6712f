namespace PriraTor.Kfis.Managers
{
    /// <summary>
    /// AwaitingInput is the default value, so a new outcome means processing is paused for the
    /// operator.
    /// </summary>
    public enum KfiProcessOutcome
    {
        AwaitingInput,
        ReadyForSubmit,
        Aborted,
        Completed,
        RedirectDocument,
        ManualRedirectGridDocument,
        // Names Core (110) uses; new members (an alias where the name means a member above).
        AllFieldsProcessed = 6,
        Cancelled = Aborted,
        ManualRedirected = ManualRedirectGridDocument,
        Redirected = RedirectDocument,
        Succeeded = 10,

        // Names the desktop client (210) uses: an alias where the name is the same state, else a state of its own.
        Abort = Aborted,
        Accept = 11,
        Continue = 12,
        Exception = 13,
        RedirectToException = RedirectDocument,
        RedirectToJob = 14,
        Submit = ReadyForSubmit,
    }
}
