/*
 * Carries a page id, plus an optional action id and action name, to the MediatR handler, which
 * answers with an array of IntegrationSessionResult values.
 */
using System;
using MediatR;
using PriraTor.WebApps.Web.Models.Fields;

namespace PriraTor.WebApps.Web.Requests.Fields
{
    public class CheckIntegrationSessionRequest : IRequest<IntegrationSessionResult[]>
    {
        public CheckIntegrationSessionRequest(string pageId, Guid? actionId = null, string action = null)
        {
            this.PageId = pageId;
            this.ActionId = actionId;
            this.Action = action;
        }

        public string PageId { get; set; }

        public Guid? ActionId { get; set; }

        public string Action { get; }
    }
}
