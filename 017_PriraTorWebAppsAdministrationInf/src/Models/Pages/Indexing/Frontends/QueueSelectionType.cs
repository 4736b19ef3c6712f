namespace PriraTor.WebApps.Administration.Infrastructure.Models.Pages.Indexing.Frontends
{
    /// <summary>
    /// Defined which source to use when selecting the page(s) to process for QLA
    /// </summary>
    public enum QueueSelectionType
    {
        /// <summary>
        /// <para>Selects pages by navigating back until we find current page, forward through subsequent pages until we reach the end of the group</para>
        /// </summary>
        CurrentPage,
        /// <summary>
        /// <para>Selects the pages specified by the page id's posted from the frontend request.</para>
        /// <para>NB This option will only be available where the PageSelection Multiselect is enabled, otherwise it will default to CurrentPage</para>
        /// </summary>
        PageSelection,
        /// <summary>
        /// <para>DocumentSet determined by getting all pages in a scan marked as Group Start and all their child pages</para>
        /// <para>Processing would iterate over the DocumentSet pages</para>
        /// </summary>
        CurrentGroup,
        /// <summary>
        /// <para>DocumentSet determined by all batches/documents/pages the user can access which meet the sql query defined by the frontend</para>
        /// </summary>
        UserAccessiblePages,
        /// <summary>
        /// <para>DocumentSet determined by looking up the batch/doc/pages for a given group, set by GroupValue, and meets the sql defined by the frontend</para>
        /// </summary>
        SpecificGroup
    }
}
