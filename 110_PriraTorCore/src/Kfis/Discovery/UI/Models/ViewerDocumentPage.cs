/*
 * Pairs a document page with its page number in the viewer.
 */
using PriraTor.Documents;

namespace PriraTor.Core.Kfis.Discovery.UI.Models
{
    public class ViewerDocumentPage
    {
        public required int PageNumber { get; init; }
        public required IDocumentPage DocumentPage { get; init; }
  
    }
}
