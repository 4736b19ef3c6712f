/*
 * Tests a connection asynchronously from its settings, honours a cancellation token, and returns
 * an unnamed pair of a flag and a text.
 */
using System.Threading;
using System.Threading.Tasks;

namespace PriraTor.Connectors.Sdk.Client
{
    public interface IConnectionTestFeature
    {
        Task<(bool, string)> TestConnection(IContext context, ISettings connection_settings, CancellationToken cancellation_token);
    }
}
