namespace PriraTor.Kfis.Managers
{
    /// <summary>
    /// ExitProcessing is the default value, so an empty field stops processing unless continuing is
    /// chosen.
    /// </summary>
    public enum EmptyFieldHandling
    {
        ExitProcessing,
        ContinueProcessing,
        // Names Core (110) uses; new members.
        LeaveEmpty = 2,
        Skip = 3,
    }
}
