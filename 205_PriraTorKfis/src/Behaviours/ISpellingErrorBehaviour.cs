/*
 * Chooses a spelling-error action for a field from its context and the document summary.
 */
using PriraTor.Kfis.Contexts;
using PriraTor.Kfis.Models;

namespace PriraTor.Kfis.Behaviours
{
    public interface ISpellingErrorBehaviour
    {
        SpellingErrorActions Evaluate(IKfiFieldContext field_context, IDocumentSummary document_summary);
    }
}
