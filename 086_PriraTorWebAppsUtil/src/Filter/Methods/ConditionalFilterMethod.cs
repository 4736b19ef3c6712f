/*
 * Chooses between two arguments using a boolean input: true returns the first argument and false
 * the second. A null or non-boolean input, or any argument count other than two, gives null.
 */
using PriraTor.WebApps.Util.Filter.Data;
using System.Threading.Tasks;

namespace PriraTor.WebApps.Util.Filter.Methods;

public class ConditionalFilterMethod : IFilterMethod
{

    public string Name => "condition";

    public Task<IFilterData?> Execute(IFilterData? input = null, params IFilterData?[] args)
    {
        if (input == null)
        {
            return null;
        }

        if (args.Length != 2)
        {
            return null;
        }

        if (input is not IFilterPrimitive<bool> boolInput)
        {
            return null;
        }

        return Task.FromResult(boolInput.Value ? args[0] : args[1]);
    }
}
