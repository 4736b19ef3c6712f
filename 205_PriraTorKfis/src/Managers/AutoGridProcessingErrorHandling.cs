namespace PriraTor.Kfis.Managers
{
    /// <summary>
    /// Sets what happens when automatic grid processing fails.
    /// </summary>
    public enum AutoGridProcessingErrorHandling
    {
        ValidationError,
        ShowGridProcessingForm,
        // Names Core (110) uses; new members.
        AvoidExceptionsWithManualRedirect = 2,
        DoNotAvoidExceptions = 3,
        Paused = 4,
        StopProcessing = 5,

        // Names the desktop client (210) uses: an alias where the name is the same state, else a state of its own.
        AbortProcessing = 6,
        SendToException = 7,
    }
}
