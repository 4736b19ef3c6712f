/*
 * Ignores its input and returns the context member named at construction. Any exception from the
 * member lookup is rethrown as FilterHelperException, with the original as the inner exception.
 */
using System;
using System.Threading.Tasks;
using PriraTor.WebApps.Util.Filter.Data;

namespace PriraTor.WebApps.Util.Filter.Runtime;

internal class ContextLocatorFilterNode : IFilterNode
{
    private readonly string _itemName;

    public ContextLocatorFilterNode(string itemName)
    {
        _itemName = itemName;
    }

    public Task<IFilterData> Execute(IFilterContext context, IFilterData input)
    {
        try
        {
            return Task.FromResult(context.Members[_itemName]);
        }
        catch (Exception e)
        {
            throw new FilterHelperException("Failed to find key", e);
        }
    }
}
