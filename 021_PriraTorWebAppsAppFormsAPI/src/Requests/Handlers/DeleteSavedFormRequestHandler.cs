using MediatR;

namespace PriraTor.WebApps.App.Forms.API.Requests.Handlers;

public partial class DeleteSavedFormRequestHandler : IRequestHandler<DeleteSavedFormRequest>
{
}
