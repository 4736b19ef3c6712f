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
        UnrenderedOutputDocument = 3,
        // Names Core (110) uses; new members.
        Batch = 4,
        Document = 5,
        Image = 6,
        Large = 7,
        Native = 8,
        PDF = 9,
        RejectedDocument = 10,
        SearchablePdf = 11,
        Separator = 12,

        // Names the desktop client (210) uses: an alias where the name is the same state, else a state of its own.
        ColourSeparator = 13,
        Single = 14,
    }
}
