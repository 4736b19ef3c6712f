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
        // Names Core (110) uses, aliases of the states they name. A route import keeps the batch's
        // pages and adds the new ones after them; no action appends; Prepend inserts before.
        Keep = Append,
        NotApplicable = None,
        Overwrite = Replace,
        Prepend = Insert,

        // Names the desktop client (210) uses: an alias where the name is the same state (a new
        // batch's pages are appended); AppendOnly (the job editor shows only Append) a state of its own.
        AddNewPage = Append,
        AppendNow = Append,
        AppendOnly = 10,
        InsertNow = Insert,
        New = Append,
        ReplaceNow = Replace,
        NoOp = None,
    }
}
