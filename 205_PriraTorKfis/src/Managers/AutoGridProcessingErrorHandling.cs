namespace PriraTor.Kfis.Managers
{
    /// <summary>
    /// Sets what happens when automatic grid processing fails.
    /// </summary>
    public enum AutoGridProcessingErrorHandling
    {
        ValidationError,
        ShowGridProcessingForm,
    }
}
