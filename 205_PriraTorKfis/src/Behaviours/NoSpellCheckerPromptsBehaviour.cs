/*
 * A strategy that never opens the spell checker: every spelling error becomes a validation error,
 * whatever the field, document or action.
 */
using PriraTor.Kfis.Contexts;

namespace PriraTor.Kfis.Behaviours;

public class NoSpellCheckerPromptsBehaviour : ISpellingErrorBehaviour
{
    public SpellingErrorActions Evaluate(IKfiFieldContext field_context, Models.IDocumentSummary document_summary)
    {
        return SpellingErrorActions.ValidationError;
    }
}
