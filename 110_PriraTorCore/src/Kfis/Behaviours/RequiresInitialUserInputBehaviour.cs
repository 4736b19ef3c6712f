/*
 * Decides whether a field still needs input during initial user input. Only visible, unskipped
 * fields are considered, and only for the Default and InitialUserInput actions. A mandatory list
 * field with an empty list that accepts no free entry and has no browsing support is excluded.
 * Otherwise the field qualifies when FieldAutomation reports its value as missing.
 */
using PriraTor.Kfis.Behaviours;
using PriraTor.Kfis.Contexts;
using PriraTor.Kfis.Managers;

namespace PriraTor.Core.Kfis.Behaviours;

public class RequiresInitialUserInputBehaviour : IRequiresInitialUserInputBehaviour
{
    private readonly ProcessFieldsAction _processFieldsAction;
    private readonly IFieldSupportsBrowsingQuery _fieldSupportsBrowsingQuery;

    internal RequiresInitialUserInputBehaviour(ProcessFieldsAction process_fields_action, IFieldSupportsBrowsingQuery field_supports_browsing_query)
    {
        _processFieldsAction = process_fields_action;
        _fieldSupportsBrowsingQuery = field_supports_browsing_query;
    }

    public bool Evaluate(IKfiFieldContext field_context)
    {
        if (!field_context.State.WasSkipped && field_context.State.Visible)
        {
            switch (_processFieldsAction)
            {
                case ProcessFieldsAction.Default:
                case ProcessFieldsAction.InitialUserInput:
                {
                    if (field_context.State.HasList && field_context.State.ListCount == 0 &&
                        field_context.FieldConfiguration.IsMandatory &&
                        !field_context.FieldConfiguration.AcceptNonListEntry &&
                        _fieldSupportsBrowsingQuery.Execute() == false)
                    {
                        return false;
                    }

                    if (FieldAutomation.IsMissingValue(field_context))
                    {
                        return true;
                    }
                    break;
                }
            }
        }

        // Hidden or skipped fields, other actions and fields with a value all end here as false.
        return false;
    }
}
