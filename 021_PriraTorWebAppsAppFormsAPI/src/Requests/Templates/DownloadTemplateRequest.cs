/*
 * MediatR request answered with a DownloadTemplateResponse, identifying one template by page id
 * and template id. Both properties remain settable after construction.
 */
using PriraTor.WebApps.App.Forms.API.Models.Templates;
using PriraTor.WebApps.App.Forms.API.Models;
using MediatR;
using System;
using System.Net.Http;

namespace PriraTor.WebApps.App.Forms.API.Requests.Templates
{
    public class DownloadTemplateRequest :  IRequest<DownloadTemplateResponse>
    {
        public DownloadTemplateRequest(string pageId, Guid templateId)
        {
            PageId = pageId;
            TemplateId = templateId;
        }

        public string PageId { get; set; }
        public Guid TemplateId { get; set; }
    }

}
