namespace PriraTor.Connectors.Laserfiche.Library
{
    /// <summary>
    /// <para>Provides entry type information.</para>
    /// </summary>
    internal enum EntryTypes
    {
        /// <summary>
        /// <para>Document</para>
        /// </summary>
        Document,

        /// <summary>
        /// <para>Folder</para>
        /// </summary>
        Folder,

        /// <summary>
        /// <para>Series</para>
        /// </summary>
        Series,

        /// <summary>
        /// <para>Shortcut</para>
        /// </summary>
        Shortcut
    }
}
