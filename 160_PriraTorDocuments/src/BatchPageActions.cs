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
        Replace
    }
}
