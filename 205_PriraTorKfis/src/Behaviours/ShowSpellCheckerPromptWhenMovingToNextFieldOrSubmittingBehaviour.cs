/*
 * Chooses how a spelling error is handled from the processing action fixed at construction. Manual
 * moves to the next field and document submission always show the spell checker. Initial
 * processing and automatic moves show it only when the field auto-moves or the document allows
 * auto-submit.
 */
using PriraTor.Kfis.Contexts;
using PriraTor.Kfis.Managers;
using PriraTor.Kfis.Models;

namespace PriraTor.Kfis.Behaviours;

public class ShowSpellCheckerPromptWhenMovingToNextFieldOrSubmittingBehaviour : ISpellingErrorBehaviour
{
    readonly ProcessFieldsAction _processFieldsAction;

    public ShowSpellCheckerPromptWhenMovingToNextFieldOrSubmittingBehaviour(ProcessFieldsAction process_fields_action)
    {
        _processFieldsAction = process_fields_action;
    }

    public SpellingErrorActions Evaluate(IKfiFieldContext field_context, IDocumentSummary document_summary)
    {
        switch (_processFieldsAction)
        {
            case ProcessFieldsAction.ProcessingNextFieldManual:
            case ProcessFieldsAction.SubmittingDocument:
                return SpellingErrorActions.ShowSpellChecker;

            case ProcessFieldsAction.InitialDocumentProcessing:
            case ProcessFieldsAction.ProcessingNextFieldAuto:

                var auto_submit_check = new AutoSubmitAllowedOnCurrentDocumentQuery(field_context,document_summary);
                    
                // Because && short-circuits, the query runs only when AutoMoveToNextField is
                // false, so a field that auto-moves always gets the spell checker here.
                if (field_context.FieldConfiguration.AutoMoveToNextField == false && auto_submit_check.Query() == false)
                {
                    return SpellingErrorActions.ValidationError;
                }

                return SpellingErrorActions.ShowSpellChecker;
            // Any other action gives a validation error rather than a prompt.
            default:
                return SpellingErrorActions.ValidationError;
        }
    }
}
