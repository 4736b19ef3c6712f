/*
 * Decides whether the current document may be auto-submitted, from the field's
 * AutoSubmitDocumentWhen setting and the document number in the summary. Query reads both
 * dependencies each time it is called, so it reflects their current state.
 */
using PriraTor.Configuration.Models;
using PriraTor.Kfis.Contexts;
using PriraTor.Kfis.Models;

namespace PriraTor.Kfis
{
    public sealed class AutoSubmitAllowedOnCurrentDocumentQuery
    {
        private readonly IKfiFieldContext _fieldContext;
        private readonly IDocumentSummary _documentSummary;

        public AutoSubmitAllowedOnCurrentDocumentQuery(IKfiFieldContext field_context, IDocumentSummary document_summary)
        {
            _fieldContext = field_context;
            _documentSummary = document_summary;
        }

        public bool Query()
        {
            switch (_fieldContext.FieldConfiguration.AutoSubmitDocumentWhen)
            {
                case AutoSubmitDocumentWhen.None:
                    return false;
                case AutoSubmitDocumentWhen.OnEachDocument:
                    return true;
                case AutoSubmitDocumentWhen.OnSeconaryDocuments:
                    // Only document numbers above 1 count as secondary, so document 1 is not
                    // auto-submitted under this setting.
                    return _documentSummary.Number > 1;
                default:
                    // Any enum value not handled above throws rather than falling back to false.
                    throw new System.Diagnostics.UnreachableException($"Auto submit document when '{_fieldContext.FieldConfiguration.AutoSubmitDocumentWhen}' is not supported");
            }
        }
    }
}
