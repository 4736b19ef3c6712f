/*
 * Extends the general cache contract with a settable read-only list of items.
 */
namespace PriraTor.Connectors.Shared.Core.Cache
{
    internal interface ICacheProvider<T>
        : ICacheProvider
    {
        IReadOnlyList<T> Items { get; set; }
    }
}
