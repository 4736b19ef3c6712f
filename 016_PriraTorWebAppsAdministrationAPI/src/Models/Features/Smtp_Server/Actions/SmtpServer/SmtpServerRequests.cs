// Written for the build: the SMTP server requests that AdministrationSmtpServerController sends and the
// handlers beside them take; not shipped. Shapes follow the controller's calls and the handlers' reads.
using System;
using MediatR;

namespace PriraTor.WebApps.Administration.API.Models.Features.Smtp_Server.Actions.SmtpServer
{
    public class GetServerConfigurationRequest : IRequest<ServerConfiguration>
    {
    }

    public class UpdateServerConfigurationRequest : IRequest
    {
        public ServerConfiguration Payload { get; }

        public UpdateServerConfigurationRequest(ServerConfiguration payload)
        {
            Payload = payload;
        }
    }

    public class GetRulesRequest : IRequest<Rule[]>
    {
    }

    public class CreateRuleRequest : IRequest
    {
        public Rule Rule { get; }

        public CreateRuleRequest(Rule rule)
        {
            Rule = rule;
        }
    }

    public class UpdateRuleRequest : IRequest
    {
        public Guid RuleId { get; }
        public Rule Payload { get; }

        public UpdateRuleRequest(Guid ruleId, Rule payload)
        {
            RuleId = ruleId;
            Payload = payload;
        }
    }

    public class MoveRuleRequest : IRequest
    {
        public Guid Id { get; }
        public int Order { get; }

        public MoveRuleRequest(Guid id, int order)
        {
            Id = id;
            Order = order;
        }
    }

    /// <summary>One page of received messages.</summary>
    public class GetReceivedMessages : IRequest<GetReceivedMessagesResponse>
    {
        public int Take { get; set; }
        public int Skip { get; set; }
        public string Sort { get; set; }
        public string Filter { get; set; }
        public bool UnprocessedOnly { get; set; }
    }

    public class GetReceivedMessagesResponse
    {
        public ReceivedMessage[] ReceivedMessages { get; set; }

        /// <summary>All messages in the (unprocessed-only or whole) set, not just this page.</summary>
        public long Count { get; set; }
    }

    /// <summary>A message the SMTP server received, as the API lists it.</summary>
    public class ReceivedMessage
    {
        public Guid Id { get; set; }
        public DateTimeOffset Received { get; set; }
        public MailItemStatus Status { get; set; }
        public PriraTor.WebApps.SMTP.MessageSummary Summary { get; set; }
    }

    public class RetryReceivedMessage : IRequest
    {
        public Guid MessageId { get; }

        public RetryReceivedMessage(Guid messageId)
        {
            MessageId = messageId;
        }
    }
}
