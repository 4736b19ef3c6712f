/*
 * MediatR command with no response value that names, by Guid, the global placeholder to delete.
 */
using MediatR;

namespace PriraTor.WebApps.Administration.API.Requests.GlobalPlaceholders;

public class DeleteGlobalPlaceholderRequest : IRequest
{
    public DeleteGlobalPlaceholderRequest(Guid id)
    {
        Id = id;
    }

    public Guid Id { get; set; }
}
