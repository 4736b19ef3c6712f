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
    }
}
