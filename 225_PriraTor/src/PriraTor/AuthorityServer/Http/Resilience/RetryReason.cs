using System.Diagnostics.CodeAnalysis;
using System.Net.Http;

namespace PriraTor.AuthorityServer.Http.Resilience
{
	public enum RetryReason
	{
		/// <summary>
		/// Connection could not be established.
		/// </summary>
		ConnectFailure,
		/// <summary>
		/// Request exceeded its timeout; ConnectionManagerFactory sets it to 100 seconds when
		/// retrying.
		/// </summary>
		RequestTimeout,

		/// <summary>
		/// Resource was temporarily unavailable, retry after some seconds (based on optional Retry-After header)
		/// </summary>
		ServiceUnavailable,

		/// <summary>
		/// Too many requests in a certain period, retry after some seconds (based on optional Retry-After header)
		/// </summary>
		TooManyRequests
	}
}
