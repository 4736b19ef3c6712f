/*
 * Gives the generic host a lifetime whose start wait and stop both finish at once, without waiting
 * on any outside signal.
 */
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.Hosting;

namespace PriraTor.Desktop.Routing.UI;

/// <summary>
/// Simple implementation of <see cref="IHostLifetime"/>.
/// </summary>
internal sealed class RouteFormHostLifetime : IHostLifetime
{
    public Task StopAsync(CancellationToken cancellation_token)
    {
        return Task.CompletedTask;
    }

    /// <summary>
    /// The host continues starting its hosted services straight away.
    /// </summary>
    public Task WaitForStartAsync(CancellationToken cancellation_token)
    {
        return Task.CompletedTask;
    }
}
