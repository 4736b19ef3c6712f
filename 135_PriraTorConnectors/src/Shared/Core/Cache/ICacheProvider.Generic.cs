/*
 * Extends the cache contract with a settable read-only list of cached items of type T.
 */
namespace PriraTor.Connectors.Shared.Core.Cache;

internal interface ICacheProvider<T> : ICacheProvider
{
	IReadOnlyList<T> Items { get; set; }
}
