/*
 * Holds a query for one template of a page by its id, answered with an ITemplate by
 * GetTemplateHandler; the ids are stored unchecked.
 */
using System;
using PriraTor.WebApps.Forms.Core;
using MediatR;

namespace PriraTor.WebApps.Forms.Templates.Queries
{
    public class GetTemplate : IRequest<ITemplate>
    {
        public string PageId { get; }
        public Guid TemplateId { get; }

        public GetTemplate(string pageId, Guid templateId)
        {
            PageId = pageId;
            TemplateId = templateId;
        }
    }
}
