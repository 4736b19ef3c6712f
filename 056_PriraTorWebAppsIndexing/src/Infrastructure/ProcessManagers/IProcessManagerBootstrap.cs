/*
 * A single asynchronous Bootstrap step that takes a cancellation token.
 */
using System.Threading.Tasks;

namespace PriraTor.WebApps.Indexing.Infrastructure.ProcessManagers
{
    public interface IProcessManagerBootstrap
    {
        Task Bootstrap(CancellationToken cancellationToken);
    }
}
