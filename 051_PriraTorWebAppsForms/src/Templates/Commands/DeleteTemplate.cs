/*
 * Holds a request to remove one template of a page, returning no value; DeleteTemplateHandler
 * forwards both ids to the template service.
 */
using System;
using MediatR;

namespace PriraTor.WebApps.Forms.Templates.Commands
{
    public class DeleteTemplate : IRequest
    {
        public string PageId { get; }
        public Guid TemplateId { get; }

        public DeleteTemplate(string pageId, Guid templateId)
        {
            PageId = pageId;
            TemplateId = templateId;
        }
    }
}
