// Missing from the shipped part: written for the build from its callers. An attribute object of
// a structure element (/A): a dictionary whose /O names the owner (Layout, List, Table, ...).
using Mivoza.Pdf.Core.Cos;

namespace Mivoza.Pdf.LogicalStructure
{
    public class PdfStructureElementAttribute
    {
        public PdfStructureElementAttribute()
            : this(new PdfCosDictionary())
        {
        }

        internal PdfStructureElementAttribute(PdfCosDictionary attribute)
        {
            CosDictionary = attribute ?? new PdfCosDictionary();
        }

        public PdfCosDictionary CosDictionary { get; }
    }
}
