/*
 * MediatR request whose handler answers with a bool for a field's query validation rule,
 * identified by RuleId, with its input in Payload.
 */
using System;
using PriraTor.WebApps.Web.Models.Shared.Fields;
using MediatR;

namespace PriraTor.WebApps.Web.Requests.Fields
{
    /// <summary>
    /// Executes the validation method on the automation server
    /// </summary>
    public class ExecuteQueryValidationRequest : IRequest<bool>
    {
        /// <summary>
        /// PageId, FieldId and Payload are fixed here. RuleId and EntityId keep public setters, so
        /// they can still be replaced after construction.
        /// </summary>
        public ExecuteQueryValidationRequest(string pageId, string fieldId, Guid ruleId, QueryValidationPayload payload, string entityId)
        {
            this.PageId = pageId;
            this.FieldId = fieldId;
            this.Payload = payload;
            this.RuleId = ruleId;
            this.EntityId = entityId;
        }

        public string PageId { get; }

        public string FieldId { get; }

        public Guid RuleId { get; set; }

        public string EntityId { get; set; }

        public QueryValidationPayload Payload { get; }
    }
}
