namespace PriraTor.Documents
{
    /// <summary>
    /// Annotation source.
    /// </summary>
    public enum AnnotationSources
    {
        /// <summary>
        /// Image Tag Annotation for each page in batch.
        /// </summary>
        ImageTag = 0,
        /// <summary>
        /// Page Model for each page in batch.
        /// </summary>
        PageModel = 1,
        // Names Core (110) uses; new members.
        Unspecified = 2,

        // Names the desktop client (210) uses: an alias where the name is the same state, else a state of its own.
        None = Unspecified,
        // Annotations drawn with the viewer's toolbar, not yet committed to the page.
        Toolbar = 3,
    }
}
