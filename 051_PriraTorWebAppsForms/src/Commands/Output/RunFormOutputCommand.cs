/*
 * Request to run one output of a submitted form. It identifies the form, the output and the
 * FormOutput record, with an optional user id that is copied into the output context.
 */
using System;
using MediatR;

namespace PriraTor.WebApps.Forms.Commands.Output
{
    public class RunFormOutputCommand : IRequest
    {
        public Guid FormOutputId { get; set; }
        public Guid FormId { get; set; }
        public Guid OutputId { get; set; }
        public string UserId { get; set; }

        public RunFormOutputCommand(Guid formId, Guid outputId, Guid formOutputId, string userId = null)
        {
            FormId = formId;
            OutputId = outputId;
            FormOutputId = formOutputId;
            UserId = userId;
        }
    }
}
