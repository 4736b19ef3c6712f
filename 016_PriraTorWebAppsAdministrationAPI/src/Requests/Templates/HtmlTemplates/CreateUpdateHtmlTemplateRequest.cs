/*
 * Carries an HTML template model through MediatR to the handler that creates a new stored template
 * or updates the one with the same Id.
 */
using PriraTor.WebApps.Administration.API.Models.Templates;
using MediatR;

namespace PriraTor.WebApps.Administration.API.Requests.Templates.HtmlTemplates
{
    public class CreateUpdateHtmlTemplateRequest : IRequest
    {
        public HtmlTemplateModel Template { get; set; }
        public CreateUpdateHtmlTemplateRequest(HtmlTemplateModel template)
        {
            Template = template;
        }
    }

    
    
}
