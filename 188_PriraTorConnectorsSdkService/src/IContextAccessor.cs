/*
 * Exposes the current IContext.
 */
namespace PriraTor.Connectors.Sdk.Service
{
    public interface IContextAccessor
    {
        IContext Context { get; }
    }
}
