/*
 * Holds a request to build a new template under a page from an existing session, answered with a
 * Guid; both values are stored unchecked.
 */
using System;
using PriraTor.WebApps.Forms.Core;
using MediatR;

namespace PriraTor.WebApps.Forms.Templates.Commands
{
    public class CreateTemplateFromSession : IRequest<Guid>
    {
        public Guid SessionId { get; }
        public string PageId { get; }

        public CreateTemplateFromSession(string pageId, Guid sessionId)
        {
            PageId = pageId;
            SessionId = sessionId;
        }
    }
}
