namespace PriraTor.WebApps.Util.Filter.Data;

/// <summary>
/// Filter data with named members, read as object[name].
/// </summary>
public interface IFilterObjectData : IFilterData, IFilterMemberCollection
{
}
