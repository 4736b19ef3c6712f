/*
 * Returns the item count of a FilterCollectionData input as an integer primitive named "result".
 * Null or any other input counts as 0, and arguments are ignored.
 */
using PriraTor.WebApps.Logging;
using PriraTor.WebApps.Util.Filter.Data;
using System.Linq;
using System.Threading.Tasks;

namespace PriraTor.WebApps.Util.Filter.Methods;

public class CountMethod : IFilterMethod
{
    private readonly ILog _logger = LogProvider.For<CountMethod>();

    public string Name => "count";

    public async Task<IFilterData?> Execute(IFilterData? input = null, params IFilterData?[] args)
    {
        if (input != null)
        {
            if (input is FilterCollectionData collection)
            {
                return new FilterPrimitive<int>("result", collection.Count());
            }
        }

        return new FilterPrimitive<int>("result", 0);
    }
}
