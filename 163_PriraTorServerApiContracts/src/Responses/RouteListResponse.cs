/*
 * Collection response for routes that adds only constructors, which forward to
 * ApiCollectionResponse.
 */
using System.Diagnostics.CodeAnalysis;

using PriraTor.Server.Api.Contracts.Models;

namespace PriraTor.Server.Api.Contracts.Responses;

public sealed class RouteListResponse : ApiCollectionResponse<Route>
{
	public RouteListResponse()
	{
	}

	/// <summary>
	/// Passing routes to the base sets Value, which satisfies the required member.
	/// </summary>
	[SetsRequiredMembers]
	public RouteListResponse(IEnumerable<Route> routes)
		: base(routes)
	{
	}
}
