/*
 * MediatR request with no response that names the pool to enable by Guid.
 */
using MediatR;

namespace PriraTor.WebApps.Administration.API.Requests.Integrations.PriraTor;

public class EnablePoolRequest : IRequest
{
	public Guid Id { get; }

	public EnablePoolRequest(Guid id)
	{
		Id = id;
	}
}
