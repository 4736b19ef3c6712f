/*
 * Upserts an email template from an API model. It loads the stored template by the model's Id. If
 * none is found, it maps the model to a new EmailTemplate. Otherwise it maps the model onto the
 * loaded instance. In both cases the result is saved through the email template service.
 */
using MediatR;
using System.Threading;
using System.Threading.Tasks;
using AutoMapper;
using PriraTor.WebApps.Util.Templates.Email;
using PriraTor.WebApps.Util.Templates.Email.Models;

namespace PriraTor.WebApps.Administration.API.Requests.Templates.EmailTemplates.Handlers
{
    public class CreateUpdateEmailTemplateRequestHandler : IRequestHandler<CreateUpdateEmailTemplateRequest>
    {
        private readonly IEmailTemplateService _emailTemplateService;
        public CreateUpdateEmailTemplateRequestHandler(IEmailTemplateService emailTemplateService)
        {
            _emailTemplateService = emailTemplateService;
        }

        /// <summary>
        /// Built once per handler type and shared by all instances, so the profile is configured a
        /// single time rather than per request.
        /// </summary>
        private static readonly IMapper _mapper = new MapperConfiguration(cfg =>
        {
            cfg.AddProfile(new EmailTemplateProfile());
        }).CreateMapper();
        
        public async Task Handle(CreateUpdateEmailTemplateRequest request, CancellationToken cancellationToken)
        {
            var template = await _emailTemplateService.LoadTemplate(request.Template.Id);
            if (template == null)
            {
                var model = _mapper.Map<EmailTemplate>(request.Template);
                await _emailTemplateService.SaveTemplate(model);
            }
            else
            {
                // Maps into the existing instance, overwriting its mapped fields in place, and
                // that same loaded object is what gets saved.
                _mapper.Map(request.Template, template);
                await _emailTemplateService.SaveTemplate(template);
            }
        }
    }
}
