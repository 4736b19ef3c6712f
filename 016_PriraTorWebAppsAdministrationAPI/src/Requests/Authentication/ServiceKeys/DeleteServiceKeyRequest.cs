/*
 * A MediatR request with no response value, carrying one immutable Guid set at construction.
 */
using MediatR;

namespace PriraTor.WebApps.Administration.API.Requests.Authentication.ServiceKeys;

public class DeleteServiceKeyRequest : IRequest
{
    public DeleteServiceKeyRequest(Guid id)
    {
        Id = id;
    }

    public Guid Id { get; }
}
