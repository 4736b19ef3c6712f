namespace PriraTor.Connectors.Laserfiche.Library.Search
{
    /// <summary>
    /// <para>Provides Entry Name search type options.</para>
    /// </summary>
    internal enum EntryNameSearchTypes
    {
        /// <summary>
        /// <para>Documents</para>
        /// </summary>
        Document,

        /// <summary>
        /// <para>Folders only.</para>
        /// </summary>
        Folder,

        /// <summary>
        /// <para>Shortcuts.</para>
        /// </summary>
        Shortcut
    }
}
