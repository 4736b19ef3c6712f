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
        // Names Core (110) uses: aliases of the states above they name.
        AllFieldsProcessed = AwaitingInput,
        Cancelled = Aborted,
        ManualRedirected = ManualRedirectGridDocument,
        Redirected = RedirectDocument,
        Succeeded = ReadyForSubmit,

        // Names the desktop client (210) uses: aliases of the states above they name.
        Abort = Aborted,
        Accept = ReadyForSubmit,
        Continue = AwaitingInput,
        Exception = RedirectDocument,
        RedirectToException = RedirectDocument,
        RedirectToJob = ManualRedirectGridDocument,
        Submit = ReadyForSubmit,
    }
}
