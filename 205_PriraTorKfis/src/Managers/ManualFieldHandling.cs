namespace PriraTor.Kfis.Managers
{
    /// <summary>
    /// Sets what happens after a manual field is completed.
    /// </summary>
    public enum ManualFieldHandling
    {
        ExitProcessing,
        ContinueToNextFieldOrSubmit
    }
}
