namespace PriraTor.Documents
{
    /// <summary>
    /// Document separator type.
    /// </summary>
    public enum DocumentSeparators
    {
        /// <summary>
        /// None.
        /// </summary>
        None = 0,
        /// <summary>
        /// Break on coloured page.
        /// </summary>
        ColouredPage,
        /// <summary>
        /// Break on Barcode.
        /// </summary>
        Barcode,
        /// <summary>
        /// Break on Forms Recognition.
        /// </summary>
        FormsRecognition,
        /// <summary>
        /// Break on fixed page count.
        /// </summary>
        FixedPageCount,
        /// <summary>
        /// Import separator break.
        /// </summary>
        ImportSpecified,
        /// <summary>
        /// Break on user specified last page.
        /// </summary>
        UserSpecifiedLastPage,
        /// <summary>
        /// Break on after unrendered page.
        /// </summary>
        UnrenderedPage,
        // Names Core (110) uses; new members.
        Batch = 8,
        Blank = 9,
        ColourPatch = 10,
        Discardable = 11,
        Document = 12,
        DocumentContinued = 13,
        Exception = 14,
        ExceptionSeparator = 15,
        FixedExceptionSeparator = 16,
        Full = 17,
        Rejected = 18,

        // Names the desktop client (210) uses: an alias where the name is the same state, else a state of its own.
        EndOfDocument = 19,
        NotSeparator = None,
        Other = 20,
        SeparatorPage = 21,
        SeparatorPageColour = 22,
        StartOfDocument = 23,
    }
}
