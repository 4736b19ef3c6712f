/*
 * Names by Guid the HTML template to delete; its handler refuses the delete while any page still
 * references it.
 */
using System;
using MediatR;

namespace PriraTor.WebApps.Administration.API.Requests.Templates.HtmlTemplates
{
    public class DeleteHtmlTemplateRequest : IRequest
    {
        public DeleteHtmlTemplateRequest(Guid templateId)
        {
            TemplateId = templateId;
        }

        public Guid TemplateId { get; set; }
    }
}
