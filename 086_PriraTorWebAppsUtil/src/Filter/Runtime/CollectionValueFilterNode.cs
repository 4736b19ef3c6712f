/*
 * Picks one element from a collection by position. The index is checked once at construction,
 * where a negative value throws and zero selects the first element. Execute requires its input to
 * be collection data and returns data[_index].
 */
using System;
using System.Threading.Tasks;
using PriraTor.WebApps.Util.Filter.Data;

namespace PriraTor.WebApps.Util.Filter.Runtime;

internal class CollectionValueFilterNode : IFilterNode
{
    private readonly int _index;

    public CollectionValueFilterNode(int index)
    {
        if (index < 0)
        {
            throw new ArgumentException("Index must be positive", nameof(index));
        }

        _index = index;
    }

    public Task<IFilterData> Execute(IFilterContext context, IFilterData input)
    {
        if (input is not IFilterCollectionData data)
        {
            throw new ArgumentException("Cannot get property name of type that is not an object", nameof(input));
        }

        return Task.FromResult(data[_index]);
    }
}
