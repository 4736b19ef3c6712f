using System.Threading;
using System.Threading.Tasks;
using MediatR;

namespace PriraTor.WebApps.App.Forms.API.Requests.Handlers;

// Missing from the shipped part: the other half of this partial class. Saved forms are not kept
// (GetSavedFormsRequestHandler lists none), so there is nothing to delete.
public partial class DeleteSavedFormRequestHandler
{
    public Task Handle(DeleteSavedFormRequest request, CancellationToken cancellationToken)
    {
        return Task.CompletedTask;
    }
}
