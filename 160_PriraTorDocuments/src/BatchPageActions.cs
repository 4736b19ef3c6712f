namespace PriraTor.Documents
{
    /// <summary>
    /// Action to take when inserting a batch page.
    /// </summary>
    public enum BatchPageActions
    {
        /// <summary>
        /// None.
        /// </summary>
        None,

        /// <summary>
        /// Insert Before
        /// </summary>
        Insert,

        /// <summary>
        /// Append after.
        /// </summary>
        Append,

        /// <summary>
        /// Replace page.
        /// </summary>
        Replace,
        // Names Core (110) uses; new members. A route import keeps the batch's pages and adds
        // the new ones after them.
        Keep = Append,
        NotApplicable = 5,
        Overwrite = Replace,
        Prepend = 7,

        // Names the desktop client (210) uses: an alias where the name is the same state, else a state of its own.
        AddNewPage = 8,
        AppendNow = Append,
        AppendOnly = 10,
        InsertNow = Insert,
        New = 9,
        ReplaceNow = Replace,
        NoOp = None,
    }
}
