using System;

namespace PriraTor.Documents
{
    /// <summary>
    /// Source Document Type
    /// </summary>
    public enum SourceDocumentTypes
    {
        /// <summary>
        /// Unknown.
        /// </summary>
        Unknown = 0,
        /// <summary>
        /// Original File.
        /// </summary>
        Original,
        /// <summary>
        /// Image Extracted from original file.
        /// </summary>
        Extracted,
        /// <summary>
        /// Image Repaired by external process.
        /// </summary>
        Repaired,
        /// <summary>
        /// PDF Rendered File.
        /// </summary>
        Rendition
    }
}
