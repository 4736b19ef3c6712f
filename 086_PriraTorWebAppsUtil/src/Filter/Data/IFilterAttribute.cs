namespace PriraTor.WebApps.Util.Filter.Data;

/// <summary>
/// A named value attached to filter data, such as a metadata item's attribute.
/// </summary>
public interface IFilterAttribute : IFilterData
{
    string Value { get; }
}
