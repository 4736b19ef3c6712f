namespace PriraTor.Documents
{
    /// <summary>
    /// How does an output document handle an existing file of the given name.
    /// </summary>
    public enum OutputFileMode
    {
        /// <summary>
        /// Overwrite the original file.
        /// </summary>
        Overwrite = 0,
        /// <summary>
        /// Append to original file.
        /// </summary>
        Append = 1,
        /// <summary>
        /// Prepend original file.
        /// </summary>
        Prepend = 2,
        // Names Core (110) uses; new members.
        Copy = 3,

        // Names the desktop client (210) uses: an alias where the name is the same state, else a state of its own.
        CopyMove = 4,
        Create = 5,
        Direct = 6,
        MoveCopy = 7,
        Standard = 8,
    }
}
