/*
 * Null-object query that answers every selector with null; because it holds no state, callers
 * share the single static Instance.
 */
using PriraTor.Connectors.iManageWork.Library.ObjectPropertyValue;

namespace PriraTor.Connectors.iManageWork.ObjectQueries;

internal sealed class NullPropertyQuery : IObjectPropertyQuery
{
    public static NullPropertyQuery Instance { get; } = new NullPropertyQuery();

    public Task<string?> GetPropertyValueAsync(PropertySelector property, CancellationToken cancellation_token)
    {
        return Task.FromResult<string?>(null);
    }
}
