/*
 * Filter data that redeclares ToString so implementers supply a text form.
 */
namespace PriraTor.WebApps.Util.Filter.Data;

public interface IFilterStringable : IFilterData
{
    string ToString();
}
