/*
 * MediatR request with no response that names the pool to delete by Guid.
 */
using MediatR;

namespace PriraTor.WebApps.Administration.API.Requests.Integrations.PriraTor;

public class DeletePoolRequest : IRequest
{
	public Guid Id { get; }

	public DeletePoolRequest(Guid id)
	{
		Id = id;
	}
}
