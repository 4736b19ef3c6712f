using System.Threading.Tasks;

namespace PriraTor.WebApps.Util.Filter;

/// <summary>
/// The contracted workflow that is invoked to filter process data in a filter process model (or other process model that supports filtering).
/// </summary>
public interface IFilterMethod
{
    /// <summary>
    /// The name of the filter method.
    /// </summary>
    string Name { get; }

    /// <summary>
    /// Input and extra arguments are optional; the result is returned asynchronously.
    /// </summary>
    Task<IFilterData> Execute(IFilterData input = default, params IFilterData[] args);
}
