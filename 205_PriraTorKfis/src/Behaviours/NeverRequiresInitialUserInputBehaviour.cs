/*
 * A strategy that answers false for every field, so no field ever waits for initial user input.
 */
using PriraTor.Kfis.Contexts;

namespace PriraTor.Kfis.Behaviours;

public class NeverRequiresInitialUserInputBehaviour : IRequiresInitialUserInputBehaviour
{
    public bool Evaluate(IKfiFieldContext field_context)
    {
        return false;
    }
}
