/*
 * Declares one asynchronous quota-bootstrapping operation that callers await and can request to
 * cancel.
 */
using System.Threading;
using System.Threading.Tasks;

namespace PriraTor.WebApps.Indexing.Throughput
{
    /// <summary>
    /// Throughput-specific quota bootstrapping
    /// </summary>
    public interface IQuotaBootstrap
    {
        /// <summary>
        /// Implementations decide how the token is honoured.
        /// </summary>
        Task Bootstrap(CancellationToken cancellationToken);
    }
}
