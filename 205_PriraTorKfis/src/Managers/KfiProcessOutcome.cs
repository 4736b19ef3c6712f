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
    }
}
