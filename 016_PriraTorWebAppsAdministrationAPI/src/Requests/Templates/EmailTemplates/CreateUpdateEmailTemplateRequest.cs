/*
 * Carries an email template model through MediatR to the handler that creates a new stored
 * template or updates the one with the same Id.
 */
using PriraTor.WebApps.Administration.API.Models.Templates;
using MediatR;

namespace PriraTor.WebApps.Administration.API.Requests.Templates.EmailTemplates
{
    public class CreateUpdateEmailTemplateRequest : IRequest
    {
        public EmailTemplateModel Template { get; set; }
        public CreateUpdateEmailTemplateRequest(EmailTemplateModel template)
        {
            Template = template;
        }
    }

    
    
}
