/*
 * Filter data holding one typed value, covariant in T.
 */
namespace PriraTor.WebApps.Util.Filter.Data;

public interface IFilterPrimitive<out T> : IFilterStringable
{
    T Value { get; }
}
