/*
 * MediatR request answered with a ConnectorValidationResponse. It has no constructor, so callers
 * fill its init-only properties with an object initializer.
 */
using System;
using PriraTor.WebApps.Web.Models.Shared.Fields;
using MediatR;

namespace PriraTor.WebApps.Web.Requests.Fields
{
    public class ExecuteConnectorValidationRequest : IRequest<ConnectorValidationResponse>
    {
        public string PageId { get; init; }

        public string FieldId { get; init; }

        public Guid RuleId { get; init; }

        public ConnectorValidationPayload Payload { get; init; }
    }
}
