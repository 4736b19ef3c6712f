/*
 * MediatR request answered with a bool for a field's query visibility rule. It has the same shape
 * as the action variant but is keyed on FieldId instead of ActionId.
 */
using System;
using PriraTor.WebApps.Web.Models.Shared.Fields;
using MediatR;

namespace PriraTor.WebApps.Web.Requests.Fields
{
    /// <summary>
    /// Executes the query visibility on the automation server
    /// </summary>
    public class ExecuteQueryVisibilityRequest : IRequest<bool>
    {
        /// <summary>
        /// RuleId and EntityId stay settable after this constructor runs, while the other three
        /// properties are get-only.
        /// </summary>
        public ExecuteQueryVisibilityRequest(string pageId, string fieldId, Guid ruleId, QueryVisibilityPayload payload, string entityId)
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

        public QueryVisibilityPayload Payload { get; }
    }
}
