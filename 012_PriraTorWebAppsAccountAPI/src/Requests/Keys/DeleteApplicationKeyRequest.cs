/*
 * Carries the Guid of an application key to delete as a MediatR request with no response value.
 */
using MediatR;

namespace PriraTor.WebApps.Account.API.Requests.Keys;

public class DeleteApplicationKeyRequest : IRequest
{
    public Guid Id { get; }

    public DeleteApplicationKeyRequest(Guid id)
    {
        Id = id;
    }
}
