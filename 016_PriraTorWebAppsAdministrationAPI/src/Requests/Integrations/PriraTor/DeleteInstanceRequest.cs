/*
 * MediatR request that carries only the Guid of the instance to delete.
 */
using MediatR;

namespace PriraTor.WebApps.Administration.API.Requests.Integrations.PriraTor;

public class DeleteInstanceRequest : IRequest
{
	public Guid Id { get; }

	public DeleteInstanceRequest(Guid id)
	{
		Id = id;
	}
}
