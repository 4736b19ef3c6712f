/*
 * Defines a single asynchronous, cancellable Run step for a bootstrap component.
 */
using System.Threading;
using System.Threading.Tasks;

namespace PriraTor.WebApps.Web.Bootstrap
{
    public interface IBootstrapComponent
    {
        Task Run(CancellationToken cancellationToken = default);
    }
}
