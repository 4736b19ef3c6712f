/*
 * Names by Guid the email template to delete; its handler refuses the delete while the template
 * still has usages.
 */
using System;
using MediatR;

namespace PriraTor.WebApps.Administration.API.Requests.Templates.EmailTemplates
{
    public class DeleteEmailTemplateRequest : IRequest
    {
        public DeleteEmailTemplateRequest(Guid templateId)
        {
            TemplateId = templateId;
        }

        public Guid TemplateId { get; set; }
    }
}
