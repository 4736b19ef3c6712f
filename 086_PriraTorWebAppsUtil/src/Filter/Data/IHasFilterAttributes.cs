/*
 * Lets a type expose filter attributes that are looked up by name.
 */
namespace PriraTor.WebApps.Util.Filter.Data;

public interface IHasFilterAttributes
{
    IFilterAttribute GetAttribute(string name);
}
