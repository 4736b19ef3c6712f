/*
 * Read-only wrapper over a PdfAException list; later changes to that list stay visible through it.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace Mivoza.Pdf.Standards
{
    public class PdfAExceptionCollection : ReadOnlyCollection<PdfAException>
    {
        internal PdfAExceptionCollection(List<PdfAException> innerCollection) : base(innerCollection)
        {
        }

    }

}
