// Missing from the shipped part: written for the build from its callers. Several structure
// elements at the root of the structure tree (/K as an array).
using System.Collections.ObjectModel;
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;

namespace Mivoza.Pdf.LogicalStructure
{
    public class PdfStructureElementCollection : Collection<PdfStructureElement>, IPdfStructureElement
    {
        private PdfCosDictionary parent;

        public PdfStructureElementCollection()
        {
        }

        internal PdfStructureElementCollection(PdfCosArray elements, PdfFixedDocument document)
        {
            for (int i = 0; i < elements.Length; i++)
            {
                if (elements[i] is PdfCosDictionary d)
                    Add(new PdfStructureElement(d, document));
            }
        }

        /// <summary>The array written as the root's /K.</summary>
        internal PdfCosArray KidsArray
        {
            get
            {
                var array = new PdfCosArray();
                foreach (PdfStructureElement e in this)
                    array.Add(e.CosDictionary);
                return array;
            }
        }

        /// <summary>The structure tree root, written as each element's /P.</summary>
        internal PdfCosDictionary StructureTreeRoot
        {
            get => parent;
            set
            {
                parent = value;
                foreach (PdfStructureElement e in this)
                    e.ParentDictionary = value;
            }
        }
    }
}
