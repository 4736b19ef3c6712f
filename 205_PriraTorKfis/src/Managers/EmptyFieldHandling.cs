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

        // Names the desktop client (210) uses: an alias where the name is the same state, else a state of its own.
        None = 4,
    }
}
