/*
 * Creates a template in two mediator round trips. It sends CreateEmptyTemplate with the page id
 * and payload name, and gets back the new Guid. It then sends GetTemplate to read the stored
 * record. It returns that record's Id as a string and its Name.
 */
using MediatR;
using Microsoft.Extensions.Logging;
using PriraTor.WebApps.App.Forms.API.Models;
using PriraTor.WebApps.Forms.Templates.Commands;
using PriraTor.WebApps.Forms.Templates.Queries;
using PriraTor.WebApps.Forms.Templates;

namespace PriraTor.WebApps.App.Forms.API.Requests.Handlers;

public class CreateTemplateHandler : IRequestHandler<CreateTemplateRequest, TemplateSummary>
{
    private readonly ILogger<CreateTemplateHandler> _logger;
    private readonly IMediator _mediator;

    public CreateTemplateHandler(IMediator mediator)
    {
        _mediator = mediator;
    }

    public async Task<TemplateSummary> Handle(CreateTemplateRequest message, CancellationToken cancellationToken)
    {
        _logger?.LogDebug("Request to create template {Name} on {PageId}", message.Payload, message.PageId);
        // The create must finish first because the lookup needs the Guid it returns.
        var templateId = await createEmptyTemplate(message);
        var created = await getTemplate(message.PageId, templateId);
        return new TemplateSummary
        {
            Id = created.Id.ToString(),
            Name = created.Name
        };
    }

    private async Task<ITemplate?> getTemplate(string pageId, Guid templateId)
    {
        return await _mediator.Send(new GetTemplate(pageId, templateId));
    }

    private async Task<Guid> createEmptyTemplate(CreateTemplateRequest message)
    {
        // Only the payload's Name goes into the command.
        return await _mediator.Send(new CreateEmptyTemplate(message.PageId, message.Payload.Name));
    }
}
