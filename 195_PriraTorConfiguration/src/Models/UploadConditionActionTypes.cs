namespace PriraTor.Configuration.Models
{
    /// <summary>
    /// AlwaysRun is 0, so an unset action always runs.
    /// </summary>
    public enum UploadConditionActionTypes
    {
        AlwaysRun,
        RunWhen,
        SkipWhen,
        // Names Core (110) uses; new members.
        Always = AlwaysRun,

        // Names the desktop client (210) uses: an alias where the name is the same state, else a state of its own.
        None = AlwaysRun,
    }
}
