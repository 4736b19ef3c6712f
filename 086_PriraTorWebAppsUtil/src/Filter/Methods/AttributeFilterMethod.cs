/*
 * Looks up a named attribute on an input that exposes attributes, taking the name from the first
 * argument's text. An input without attributes, or a first argument that is not an object
 * primitive, gives null.
 */
using PriraTor.WebApps.Util.Filter.Data;
using System.Linq;
using System.Threading.Tasks;

namespace PriraTor.WebApps.Util.Filter.Methods;

public sealed class AttributeFilterMethod : IFilterMethod
{

    public string Name => "attribute";

    public Task<IFilterData?> Execute(IFilterData? input = null, params IFilterData?[] args)
    {
        if (input is not IHasFilterAttributes target)
            return null;
        if (args?.FirstOrDefault() is not IFilterPrimitive<object> { } name)
            return null;
        var item = target.GetAttribute(name.Value.ToString());
        return Task.FromResult((IFilterData?)item);
    }
}
