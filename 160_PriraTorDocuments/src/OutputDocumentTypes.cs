using System;

namespace PriraTor.Documents
{
    /// <summary>
    /// Type of Output document.
    /// </summary>
    public enum OutputDocumentTypes
    {
        /// <summary>
        /// Unknown
        /// </summary>
        Unknown = 0,
        /// <summary>
        /// Output Document.
        /// </summary>
        OutputDocument = 1,
        /// <summary>
        /// Batch Header.
        /// </summary>
        BatchHeader = 2,
        /// <summary>
        /// Unrendered Document.
        /// </summary>
        UnrenderedOutputDocument = 3
    }
}
