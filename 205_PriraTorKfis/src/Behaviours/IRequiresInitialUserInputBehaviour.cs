/*
 * Decides from a field's context whether that field needs initial user input.
 */
using PriraTor.Kfis.Contexts;

namespace PriraTor.Kfis.Behaviours
{
    public interface IRequiresInitialUserInputBehaviour
    {
        bool Evaluate(IKfiFieldContext field_context);
    }
}
