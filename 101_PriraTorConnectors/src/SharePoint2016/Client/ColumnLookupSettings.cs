using System;

namespace PriraTor.Connectors.SharePoint2016.Client
{
    /// <summary>
    /// The column lookup settings, saved as one string by ColumnLookupSettingsParser. ContentTypeID
    /// and ContentTypeName are either both empty or both present when packed.
    /// </summary>
    internal class ColumnLookupSettings
    {
        /// <summary>
        /// Document Library URL.
        /// </summary>
        public string FolderURL { get; set; }

        /// <summary>
        /// Folder root URL.
        /// </summary>
        public string FolderRootURL { get; set; }

        /// <summary>
        /// Field ID for lookup.
        /// </summary>
        public Guid ColumnID { get; set; }

        /// <summary>
        /// Column name.
        /// </summary>
        public string ColumnName { get; set; }

        /// <summary>
        /// Content Type ID for lookup.
        /// </summary>
        public string ContentTypeID { get; set; }

        /// <summary>
        /// Content Type name.
        /// </summary>
        public string ContentTypeName { get; set; }
    }
}
