/*
 * Lists all HTML templates as API models. Each one is either stripped of its content or given a
 * usage count. The mapped array is changed in place and returned.
 */
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using AutoMapper;
using PriraTor.WebApps.Administration.API.Models.Templates;
using PriraTor.WebApps.Util.Templates.Html;
using PriraTor.WebApps.Util.Templates.Html.Models;
using MediatR;

namespace PriraTor.WebApps.Administration.API.Requests.Templates.HtmlTemplates.Handlers
{
    public class GetHtmlTemplatesRequestHandler : IRequestHandler<GetHtmlTemplatesRequest, HtmlTemplateModel[]>
    {
        private readonly IHtmlTemplateService _HtmlTemplateService;
        private readonly IMediator _mediator;

        public GetHtmlTemplatesRequestHandler(IHtmlTemplateService HtmlTemplateService, IMediator mediator)
        {
            _HtmlTemplateService = HtmlTemplateService;
            _mediator = mediator;
        }

        private static readonly IMapper _mapper = new MapperConfiguration(cfg =>
        {
            cfg.AddProfile(new HtmlTemplateProfile());
        }).CreateMapper();

        public async Task<HtmlTemplateModel[]> Handle(GetHtmlTemplatesRequest request, CancellationToken cancellationToken)
        {
            var templateList = await _HtmlTemplateService.GetTemplateList();
            var mappedTemplates = _mapper.Map<HtmlTemplateModel[]>(templateList.ToArray());
            // On the light path, content becomes an empty string and HtmlTemplateUses is not
            // computed.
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
                    // Sends one usage query per template, each awaited in turn, so 10 templates
                    // mean 10 sequential page scans.
                    var usage = await _mediator.Send(new GetTemplateUsageRequest(template.Id));
                    template.HtmlTemplateUses = usage.Usages.Count();
                }
            }

            return mappedTemplates;
        }
    }
}
