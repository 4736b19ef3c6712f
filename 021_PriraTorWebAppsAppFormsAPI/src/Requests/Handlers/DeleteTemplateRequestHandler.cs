/*
 * Deletes a template. It parses the request's text id into a Guid and forwards it, with the page
 * id, as a DeleteTemplate command through the mediator, passing on the cancellation token.
 */
using MediatR;
using Microsoft.Extensions.Logging;
using PriraTor.WebApps.Forms.Templates.Commands;

namespace PriraTor.WebApps.App.Forms.API.Requests.Handlers;

public class DeleteTemplateRequestHandler : IRequestHandler<DeleteTemplateRequest>
{
    private readonly IMediator _mediator;
    private readonly ILogger<DeleteTemplateRequestHandler> _logger;

    public DeleteTemplateRequestHandler(IMediator mediator, ILogger<DeleteTemplateRequestHandler> logger)
    {
        _mediator = mediator;
        _logger = logger;
    }
    
    public async Task Handle(DeleteTemplateRequest message, CancellationToken cancellationToken)
    {
        // A non-Guid id, including null or empty text, throws before any command is sent.
        if (!Guid.TryParse(message.TemplateId, out var templateId)) throw new InvalidOperationException("Invalid template");
        await _mediator.Send(new DeleteTemplate(message.PageId, templateId), cancellationToken);
    }

}
