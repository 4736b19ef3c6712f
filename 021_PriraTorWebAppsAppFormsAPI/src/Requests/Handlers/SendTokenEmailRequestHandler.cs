/*
 * Sends a form's access URL to the given email address by passing the request's form id, URL and
 * address straight to the forms notifier, with no checks of its own.
 */
using System.Threading;
using System.Threading.Tasks;
using PriraTor.WebApps.Forms.Notifier;
using MediatR;

namespace PriraTor.WebApps.App.Forms.API.Requests.Handlers;

public class SendTokenEmailRequestHandler(IFormsNotifier formsNotifier) : IRequestHandler<SendTokenEmailRequest>
{
    private readonly IFormsNotifier _formsNotifier = formsNotifier;

    public async Task Handle(SendTokenEmailRequest request, CancellationToken cancellationToken)
    {
        await _formsNotifier.SendFormAccessUrl(request.FormId, request.FormAccessUrl, request.EmailAddress, cancellationToken);
    }
}
