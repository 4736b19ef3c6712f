// Missing from the shipped part: written for the build from its callers.
// Keys of library bookkeeping entries kept in COS dictionaries (not written to files).
using Mivoza.Pdf.Core.Cos;

namespace Mivoza.Pdf.NETStandard
{
    partial class ServerHelper
    {
        /// <summary>Marked-content id to structure element mappings of a content stream container.</summary>
        internal static readonly PdfCosName addressPosition = new PdfCosName("/MIVOZA.Pdf:MCIDMappings");
        /// <summary>Marks streams the library added to a page.</summary>
        internal static readonly PdfCosName activeWrapper = new PdfCosName("/MIVOZA.Pdf:Type");
        /// <summary>Value of activeWrapper for streams holding flattened form fields.</summary>
        internal static readonly PdfCosName outputCache = new PdfCosName("/FlattenedFields");
        /// <summary>The font resource object (ConfigConverter) behind a font dictionary.</summary>
        internal static readonly PdfCosName activeSyncObject = new PdfCosName("/MIVOZA.Pdf:FontResource");
        /// <summary>The save session a font was last embedded for.</summary>
        internal static readonly PdfCosName previousValues = new PdfCosName("/MIVOZA.Pdf:EmbedVersion");
    }
}
