// Missing from the shipped part: written for the build from its callers. The attribute objects
// of a structure element, written as one dictionary or an array of them.
using System.Collections.ObjectModel;
using Mivoza.Pdf.Core.Cos;

namespace Mivoza.Pdf.LogicalStructure
{
    public class PdfStructureElementAttributeCollection : Collection<PdfStructureElementAttribute>
    {
        public PdfStructureElementAttributeCollection()
        {
        }

        internal PdfStructureElementAttributeCollection(PdfCosObject attributes)
        {
            if (attributes is PdfCosDictionary single)
                Add(new PdfStructureElementAttribute(single));
            else if (attributes is PdfCosArray array)
            {
                for (int i = 0; i < array.Length; i++)
                {
                    if (array[i] is PdfCosDictionary d)
                        Add(new PdfStructureElementAttribute(d));
                }
            }
        }

        /// <summary>The value written for /A.</summary>
        internal PdfCosObject SortCommand
        {
            get
            {
                if (Count == 1)
                    return this[0].CosDictionary;
                var array = new PdfCosArray();
                foreach (PdfStructureElementAttribute a in this)
                    array.Add(a.CosDictionary);
                return array;
            }
        }
    }
}
