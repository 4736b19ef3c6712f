/*
 * Answers CreateEmptyTemplate by asking the template service to create a template for the page
 * from a newly constructed in-memory bundle, then returns that template's Id.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using PriraTor.WebApps.Forms.Core;
using PriraTor.WebApps.FileManagement.Bundle.Memory;
using MediatR;

namespace PriraTor.WebApps.Forms.Templates.Commands.Handlers
{
    public class CreateEmptyTemplateHandler : IRequestHandler<CreateEmptyTemplate, Guid>
    {
        private readonly ITemplateService _templateService;

        public CreateEmptyTemplateHandler(ITemplateService templateService)
        {
            _templateService = templateService;
        }

        public async Task<Guid> Handle(CreateEmptyTemplate request, CancellationToken cancellationToken)
        {
            // A new MemoryBundle is built for each request, so templates never share one; the name
            // is the last argument, after the cancellation token.
            var template = await _templateService.Create(request.PageId, new MemoryBundle(), cancellationToken, request.Name);
            return template.Id;
        }
    }
}
