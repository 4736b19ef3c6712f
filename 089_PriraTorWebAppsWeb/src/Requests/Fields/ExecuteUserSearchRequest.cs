/*
 * MediatR request whose handler yields a sequence of UserSearchResultModel for one field on a
 * page.
 */
using System.Collections.Generic;
using PriraTor.WebApps.Web.Models.Fields;
using MediatR;

namespace PriraTor.WebApps.Web.Requests.Fields
{
    public class ExecuteUserSearchRequest : IRequest<IEnumerable<UserSearchResultModel>>
    {
        /// <summary>
        /// No entity id is taken here, and all three properties keep public setters.
        /// </summary>
        public ExecuteUserSearchRequest(string pageId, string fieldId, UserSearchPayload payload)
        {
            this.PageId = pageId;
            this.FieldId = fieldId;
            this.Payload = payload;
        }

        public string PageId { get; set; }

        public string FieldId { get; set; }

        public UserSearchPayload Payload { get; set; }
    }
}
