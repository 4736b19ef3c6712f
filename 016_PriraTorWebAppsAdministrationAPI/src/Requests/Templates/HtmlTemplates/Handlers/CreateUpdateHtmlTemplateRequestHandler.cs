/*
 * Upserts an HTML template from an API model. It looks up the stored template by the model's Id.
 * If none is found, it maps the model to a new HtmlTemplate. Otherwise it maps the model onto the
 * found object. In both cases it saves through the HTML template service.
 */
using System.Threading;
using System.Threading.Tasks;
using AutoMapper;
using PriraTor.WebApps.Util.Templates.Html;
using PriraTor.WebApps.Util.Templates.Html.Models;
using MediatR;

namespace PriraTor.WebApps.Administration.API.Requests.Templates.HtmlTemplates.Handlers
{
    public class CreateUpdateHtmlTemplateRequestHandler : IRequestHandler<CreateUpdateHtmlTemplateRequest>
    {
        private readonly IHtmlTemplateService _HtmlTemplateService;
        public CreateUpdateHtmlTemplateRequestHandler(IHtmlTemplateService HtmlTemplateService)
        {
            _HtmlTemplateService = HtmlTemplateService;
        }

        /// <summary>
        /// Built once per handler type and shared by all instances, so the profile is configured a
        /// single time.
        /// </summary>
        private static readonly IMapper _mapper = new MapperConfiguration(cfg =>
        {
            cfg.AddProfile(new HtmlTemplateProfile());
        }).CreateMapper();

        public async Task Handle(CreateUpdateHtmlTemplateRequest request, CancellationToken cancellationToken)
        {
            var template = _HtmlTemplateService.LoadTemplate(request.Template.Id);
            if (template == null)
            {
                var model = _mapper.Map<HtmlTemplate>(request.Template);
                await _HtmlTemplateService.SaveTemplate(model);
            }
            else
            {
                // Copies the model's fields onto the found object in place, and that object is
                // then saved.
                _mapper.Map(request.Template, template);
                await _HtmlTemplateService.SaveTemplate(template);
            }
        }
    }
}
