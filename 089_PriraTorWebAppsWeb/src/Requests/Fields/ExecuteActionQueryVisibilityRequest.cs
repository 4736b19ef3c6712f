/*
 * MediatR request answered with a bool for a visibility rule tied to an action rather than a
 * field. PageId, ActionId and Payload can only be set through the constructor, while RuleId and
 * EntityId also have public setters.
 */
using System;
using PriraTor.WebApps.Web.Models.Shared.Fields;
using MediatR;

namespace PriraTor.WebApps.Web.Requests.Fields
{
    /// <summary>
    /// Executes the action query visibility on the automation server
    /// </summary>
    public class ExecuteActionQueryVisibilityRequest : IRequest<bool>
    {
        public ExecuteActionQueryVisibilityRequest(string pageId, Guid actionId, Guid ruleId, QueryVisibilityPayload payload, string entityId)
        {
            this.PageId = pageId;
            this.ActionId = actionId;
            this.Payload = payload;
            this.RuleId = ruleId;
            this.EntityId = entityId;
        }

        public string PageId { get; }

        public Guid ActionId { get; }

        public Guid RuleId { get; set; }

        public string EntityId { get; set; }

        public QueryVisibilityPayload Payload { get; }
    }
}
