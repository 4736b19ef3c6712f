/*
 * Holds the page, session and template ids for a template update that returns no value; the
 * constructor takes pageId first although it is assigned last.
 */
using System;
using PriraTor.WebApps.Forms.Core;
using MediatR;

namespace PriraTor.WebApps.Forms.Templates.Commands
{
    public class UpdateTemplate : IRequest
    {
        public Guid SessionId { get; }
        public Guid TemplateId { get; }
        public string PageId { get; }

        public UpdateTemplate(string pageId, Guid sessionId, Guid templateId)
        {
            SessionId = sessionId;
            TemplateId = templateId;
            PageId = pageId;
        }
    }
}
