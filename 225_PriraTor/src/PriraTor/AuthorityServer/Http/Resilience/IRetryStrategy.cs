/*
 * Decides from the given arguments whether a failed HTTP request should be retried.
 */
using System.Diagnostics.CodeAnalysis;
using System.Net.Http;

namespace PriraTor.AuthorityServer.Http.Resilience
{
	public interface IRetryStrategy
	{
		ShouldRetryResult ShouldRetry(ShouldRetryArguments arguments);
	}
}
