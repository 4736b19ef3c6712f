/*
 * Request that carries the form and the rejecting user, both fixed at construction, plus an
 * optional Comment that callers set afterwards.
 */
using System;
using MediatR;

namespace PriraTor.WebApps.Forms.Commands
{
    public class RejectFormCommand : IRequest
    {
        public Guid FormId { get; }
        public string UserId { get; }
        public string Comment { get; set; }

        public RejectFormCommand(Guid formId, string userId)
        {
            FormId = formId;
            UserId = userId;
        }
    }
}
