/*
 * Reads the property stored under a fixed key from object input and returns it as this filter
 * step's result.
 */
using System;
using System.Threading.Tasks;
using PriraTor.WebApps.Util.Filter.Data;

namespace PriraTor.WebApps.Util.Filter.Runtime;

internal class
    ObjectPropertyFilterNode : IFilterNode
{
    private readonly string key;

    public ObjectPropertyFilterNode(string key)
    {
        this.key = key;
    }

    public Task<IFilterData> Execute(IFilterContext context, IFilterData input)
    {
        // Any input that is not object data throws ArgumentException.
        if (input is not IFilterObjectData objectData)
            throw new ArgumentException("Cannot get property name of type that is not an object", nameof(input));
        
        // The lookup runs synchronously and is wrapped in an already completed task.
        return Task.FromResult(objectData[key]);
    }
}
