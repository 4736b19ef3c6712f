/*
 * MediatR request answered with a GetFormOutputLogResponse, identifying one form output by page
 * id, form id and output id. The constructor fills all three, and each stays settable afterward.
 */
using PriraTor.WebApps.App.Forms.API.Models;
using PriraTor.WebApps.Seedwork.API.ErrorHandling;
using MediatR;
using System;

namespace PriraTor.WebApps.App.Forms.API.Requests
{
    public class GetFormOutputLogRequest : IRequest<GetFormOutputLogResponse>
    {
      public GetFormOutputLogRequest(string pageId,Guid formId,Guid formOutputId)
        {
            FormId = formId;
            FormOutputId = formOutputId;
            PageId = pageId;
        }

        public string PageId { get; set; }
        public Guid FormId { get; set; }
        public Guid FormOutputId { get; set; }

    }

    

}
