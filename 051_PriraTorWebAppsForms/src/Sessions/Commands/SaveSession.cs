/*
 * Holds a request to save an existing session of a page, answered with a Guid; unlike
 * CreateSessionCommand, its constructor checks no argument.
 */
using System;
using MediatR;

namespace PriraTor.WebApps.Forms.Sessions.Commands
{
    public class SaveSession : IRequest<Guid>
    {
        public string PageId { get; }
        public Guid SessionId { get; }

        public SaveSession(string pageId, Guid sessionId)
        {
            PageId = pageId;
            SessionId = sessionId;
        }
    }
}
