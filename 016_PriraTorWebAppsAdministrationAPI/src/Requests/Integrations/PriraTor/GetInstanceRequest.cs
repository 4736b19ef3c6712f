/*
 * MediatR request whose handler answers with the Instance model for the given Guid.
 */
using MediatR;
using PriraTor.WebApps.Administration.API.Models.Integrations.PriraTor;

namespace PriraTor.WebApps.Administration.API.Requests.Integrations.PriraTor;

public class GetInstanceRequest : IRequest<Instance>
{
	public Guid Id { get; }

	public GetInstanceRequest(Guid id)
	{
		Id = id;
	}
}
