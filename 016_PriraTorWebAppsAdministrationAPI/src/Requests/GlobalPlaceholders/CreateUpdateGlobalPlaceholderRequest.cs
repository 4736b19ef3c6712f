/*
 * MediatR request that wraps a GlobalPlaceholderModel. The handler reads the model's Id to choose
 * between update and create, and answers with a Guid.
 */
using PriraTor.WebApps.Administration.API.Models.GlobalPlaceholders;
using MediatR;

namespace PriraTor.WebApps.Administration.API.Requests.GlobalPlaceholders;

public class CreateUpdateGlobalPlaceholderRequest : IRequest<Guid>
{
    public CreateUpdateGlobalPlaceholderRequest(GlobalPlaceholderModel model)
    {
        Model = model;
    }

    public GlobalPlaceholderModel Model { get; set; }
}
