using System.Threading.Tasks;
using PriraTor.WebApps.Util.Filter.Data;

namespace PriraTor.WebApps.Util.Filter.Methods;

public class PivotMethod : IFilterMethod
{
    public string Name => "pivot";

    public async Task<IFilterData> Execute(IFilterData input = default, params IFilterData[] args)
    {
        // collect every arg
        if (input != null)
        {
            return null; //pivot is static only and doesn't handler further chaining
        }
        return new FilterCollectionData("result", args);
    }
}
