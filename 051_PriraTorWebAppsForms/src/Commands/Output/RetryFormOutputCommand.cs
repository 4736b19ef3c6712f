/*
 * Request naming the form output to retry and the user asking for the retry;
 * RetryFormOutputCommandHandler handles it.
 */
using System;
using MediatR;

namespace PriraTor.WebApps.Forms.Commands.Output
{
    public class RetryFormOutputCommand : IRequest
    {
        public Guid FormOutputId { get; set; }
        public string UserId { get; set; }

        public RetryFormOutputCommand(Guid formOutputId, string userId)
        {
            FormOutputId = formOutputId;
            UserId = userId;
        }
    }
}
