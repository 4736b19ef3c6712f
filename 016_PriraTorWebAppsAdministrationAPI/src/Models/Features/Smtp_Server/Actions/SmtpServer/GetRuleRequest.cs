/*
 * Immutable MediatR request naming one rule by its Guid; its handler must answer with a Rule.
 */
using System;
using MediatR;

namespace PriraTor.WebApps.Administration.API.Models.Features.Smtp_Server.Actions.SmtpServer
{
    public class GetRuleRequest : IRequest<Rule>
    {
        public Guid Id { get; }

        public GetRuleRequest(Guid id)
        {
            Id = id;
        }
    }
}
