/*
 * Carries a page id, a save token and a save id for a MediatR query that yields a
 * GetSaveMessageResponse.
 */
using MediatR;
using System;

namespace PriraTor.WebApps.App.Forms.API.CustomFormMessages.Models
{
    public class GetSaveMessageRequest : IRequest<GetSaveMessageResponse>
    {
        public string PageId { get; }
        public string SaveToken { get; }
        public Guid SaveId { get; }

        /// <summary>
        /// The token argument is stored as SaveToken.
        /// </summary>
        public GetSaveMessageRequest(string pageId, string token, Guid saveId)
        {
            PageId = pageId;
            SaveToken = token;
            SaveId = saveId;
        }
    }
}
