/*
 * Holds a request to create a session for a page, optionally based on a template, answered through
 * MediatR with the new session's Guid.
 */
using System;
using MediatR;

#nullable enable

namespace PriraTor.WebApps.Forms.Sessions.Commands
{
    public class CreateSessionCommand : IRequest<Guid>
    {
        public string PageId { get; }
        public Guid? TemplateId { get; }

        public CreateSessionCommand(string pageId, Guid? templateId = null)
        {
            // A null pageId throws here, at construction; an empty string passes and is rejected
            // by CreateSessionValidator's NotEmpty rule.
            PageId = pageId ?? throw new ArgumentNullException(nameof(pageId));
            TemplateId = templateId;
        }
    }
}
