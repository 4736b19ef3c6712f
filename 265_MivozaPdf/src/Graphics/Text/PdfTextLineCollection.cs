using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace Mivoza.Pdf.Graphics.Text
{
    /// <summary>
    /// Represents set of output lines of a wrapped string.
    /// </summary>
    public class PdfTextLineCollection : ReadOnlyCollection<PdfTextLine>
    {
        /// <summary>
        /// ReadOnlyCollection wraps the list rather than copying it, so later changes to that list
        /// would show through.
        /// </summary>
        internal PdfTextLineCollection(IList<PdfTextLine> lines)
            : base(lines)
        {
        }
    }
}
