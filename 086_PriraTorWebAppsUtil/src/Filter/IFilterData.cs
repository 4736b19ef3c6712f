/*
 * Base contract for filter values: an identifying name plus a display label.
 */
namespace PriraTor.WebApps.Util.Filter;

public interface IFilterData
{
    string Name { get; }
    string DisplayName { get; }
}
