using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace Mivoza.Pdf.Graphics
{
    /// <summary>
    /// Represents strongly-typed, read-only collection of PdfColorSpace objects
    /// </summary>
    public class PdfColorSpaceCollection : ReadOnlyCollection<PdfColorSpace>
    {
        /// <summary>
        /// Wraps the given list without copying, so later changes to that list show through the
        /// collection.
        /// </summary>
        internal PdfColorSpaceCollection(IList<PdfColorSpace> addressPosition)
            : base(addressPosition)
        {
        }
    }
}
