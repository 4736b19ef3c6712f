/*
 * Lists all email templates as API models. Each one is either stripped of its content or given a
 * usage count. The service's list is mapped to an array once, each element is changed in place,
 * and that same array is returned.
 */
using System.Linq;
using AutoMapper;
using MediatR;
using System.Threading;
using System.Threading.Tasks;
using PriraTor.WebApps.Administration.API.Models.Templates;
using PriraTor.WebApps.Util.Templates.Email;
using PriraTor.WebApps.Util.Templates.Email.Models;

namespace PriraTor.WebApps.Administration.API.Requests.Templates.EmailTemplates.Handlers
{
    public class GetEmailTemplatesRequestHandler : IRequestHandler<GetEmailTemplatesRequest, EmailTemplateModel[]>
    {
        private readonly IEmailTemplateService _emailTemplateService;
        private readonly IMediator _mediator;

        private static readonly IMapper _mapper = new MapperConfiguration(cfg =>
        {
            cfg.AddProfile(new EmailTemplateProfile());
        }).CreateMapper();
        public GetEmailTemplatesRequestHandler(IEmailTemplateService emailTemplateService, IMediator mediator)
        {
            _emailTemplateService = emailTemplateService;
            _mediator = mediator;
        }

        public async Task<EmailTemplateModel[]> Handle(GetEmailTemplatesRequest request, CancellationToken cancellationToken)
        {
            var templateList = await _emailTemplateService.GetTemplateList();
            var mappedTemplates = _mapper.Map<EmailTemplateModel[]>(templateList.ToArray());
            // On the light path, content is set to an empty string and EmailTemplateUses is left
            // as mapped, so counts are filled only when content is included.
            if (!request.IncludeContent)
            {
                foreach (var template in mappedTemplates)
                {
                    template.Content = string.Empty;
                }
            }
            else
            {
                foreach (var template in mappedTemplates)
                {
                    // Sends one usage query per template, each awaited before the next, so 10
                    // templates mean 10 sequential MediatR sends.
                    var usage = await _mediator.Send(new GetTemplateUsageRequest(template.Id));
                    template.EmailTemplateUses = usage.Usages.Count();
                }
            }

            return mappedTemplates;
        }
    }
}
