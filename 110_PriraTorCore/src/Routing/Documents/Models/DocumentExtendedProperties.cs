/*
 * Carries a document's output context; Clone makes a shallow member-wise copy, so both copies
 * share one DocumentOutputContext.
 */
using PriraTor.Core.Routing.Contexts;
using PriraTor.Documents;

namespace PriraTor.Core.Routing.Documents.Models;

public class DocumentExtendedProperties : IDocumentExtendedProperties
{
    public DocumentOutputContext? OutputContext { get; set; }

    public IDocumentExtendedProperties Clone()
    {
        return (DocumentExtendedProperties)MemberwiseClone();
    }
}
