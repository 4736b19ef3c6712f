/*
 * Immutable MediatR request naming one rule to delete by its Guid; its handler returns no result.
 */
using System;
using MediatR;

namespace PriraTor.WebApps.Administration.API.Models.Features.Smtp_Server.Actions.SmtpServer
{
    public class DeleteRuleRequest : IRequest
    {
        public Guid Id { get; }

        public DeleteRuleRequest(Guid id)
        {
            Id = id;
        }
    }
}
