// Written for the build: FormsController.List sends ListForms, whose handler was not shipped; it answers the forms pages
// the current user may view through 021's GetFormsPages (the forms API's "pages" route), whose handler checks them.
using System.Threading;
using System.Threading.Tasks;
using PriraTor.WebApps.App.Forms.API.Requests;
using PriraTor.WebApps.Web.Models.Apps.Forms;
using MediatR;

namespace PriraTor.WebApps.Web.Requests.Apps.Forms.Handlers;

public class ListFormsHandler(IMediator mediator) : IRequestHandler<ListForms, ListModel>
{
    public async Task<ListModel> Handle(ListForms request, CancellationToken cancellationToken) =>
        new() { Pages = await mediator.Send(new GetFormsPages(), cancellationToken) };
}
