/*
 * MediatR request with no response that names the pool to disable by Guid.
 */
using MediatR;

namespace PriraTor.WebApps.Administration.API.Requests.Integrations.PriraTor;

public class DisablePoolRequest : IRequest
{
	public Guid Id { get; }

	public DisablePoolRequest(Guid id)
	{
		Id = id;
	}
}
