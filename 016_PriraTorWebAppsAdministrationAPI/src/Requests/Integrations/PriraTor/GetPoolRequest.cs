/*
 * MediatR request whose handler answers with the Pool model for the given Guid.
 */
using MediatR;
using PriraTor.WebApps.Administration.API.Models.Integrations.PriraTor;

namespace PriraTor.WebApps.Administration.API.Requests.Integrations.PriraTor;

public class GetPoolRequest : IRequest<Pool>
{
	public Guid Id { get; }

	public GetPoolRequest(Guid id)
	{
		Id = id;
	}
}
