namespace PriraTor.Kfis.Managers
{
    /// <summary>
    /// Sets what happens after a manual field is completed.
    /// </summary>
    public enum ManualFieldHandling
    {
        ExitProcessing,
        ContinueToNextFieldOrSubmit,
        // Names Core (110) uses; new members.
        ClearValueAndMarkForReview = 2,
        Complete = 3,
        Ignore = 4,
        NotComplete = 5,

        // Names the desktop client (210) uses: an alias where the name is the same state, else a state of its own.
        // Accept is Core's interactive handling (its own EnsureFieldsInitialised's): a field left for the operator
        // waits for the operator; Complete moves on from every field and submits after the last (unattended).
        Accept = NotComplete,
    }
}
