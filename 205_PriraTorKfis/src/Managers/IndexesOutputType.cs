namespace PriraTor.Kfis.Managers
{
    /// <summary>
    /// Decides whether index data is written to the normal output or to exceptions.
    /// </summary>
    public enum IndexesOutputType
    {
        Output,
        Exception,
        // Names Core (110) uses; new members.
        KfiOutputIndexFiles = 2,
        SkipOutput = 3,
        UseOutputFiles = 4,

        // Names the desktop client (210) uses: an alias where the name is the same state, else a state of its own.
        KfiFilesOnly = KfiOutputIndexFiles,
    }
}
