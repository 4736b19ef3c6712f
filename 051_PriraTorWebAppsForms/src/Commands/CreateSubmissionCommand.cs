/*
 * Request to create a submission for a form on behalf of a user. CorrelationId is set after
 * construction, and UserId can be set only inside the class.
 */
using System;
using MediatR;

namespace PriraTor.WebApps.Forms.Commands
{
    public class CreateSubmissionCommand : IRequest
    {
        public Guid FormId { get; }

        public CreateSubmissionCommand(Guid formId, string userId)
        {
            FormId = formId;
            UserId = userId;
        }

        public Guid CorrelationId { get; set; }

        public string UserId { get; private set; }
    }
}
