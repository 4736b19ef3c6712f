/*
 * Holds the two per-field strategies passed in at construction and forwards each query unchanged:
 * one decides whether a field needs initial user input, the other how a spelling error is handled.
 */
using PriraTor.Kfis.Managers;
using PriraTor.Kfis.Models;

namespace PriraTor.Kfis.Behaviours;

public class FieldProcessingBehaviours
{
    private readonly IRequiresInitialUserInputBehaviour _requiresInitialUserInputBehaviour;
    private readonly ISpellingErrorBehaviour _spellingErrorBehaviour;

    public FieldProcessingBehaviours(
        IRequiresInitialUserInputBehaviour requires_initial_user_input_behaviour,
        ISpellingErrorBehaviour spelling_error_behaviour)
    {
        this._requiresInitialUserInputBehaviour = requires_initial_user_input_behaviour;
        this._spellingErrorBehaviour = spelling_error_behaviour;
    }

    public bool RequiresInitialUserInput(Contexts.IKfiFieldContext field_context)
    {
        return _requiresInitialUserInputBehaviour.Evaluate(field_context);
    }

    /// <summary>
    /// The document summary is passed through as given, so the strategy can weigh the whole
    /// document and not only this field.
    /// </summary>
    public SpellingErrorActions SpellingErrorAction(Contexts.IKfiFieldContext field_context,
        IDocumentSummary document_summary)
    {
        return _spellingErrorBehaviour.Evaluate(field_context, document_summary);
    }
}
