/*
 * Exposes a list of images as a read-only collection that only code in this assembly can
 * construct.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace Mivoza.Pdf.Content
{
    public partial class PdfVisualImageCollection : ReadOnlyCollection<PdfVisualImage>
    {
        internal PdfVisualImageCollection(IList<PdfVisualImage> images) : base(images)
        {
        }
    }
}
