/*
 * MediatR request with no response naming one form output to retry by page id, form id and output
 * id. PageId is fixed at construction, while both ids stay settable.
 */
using PriraTor.WebApps.Seedwork.API.ErrorHandling;
using MediatR;
using System;

namespace PriraTor.WebApps.App.Forms.API.Requests
{
    public class RetryFormOutputRequest : IRequest
    {
      public RetryFormOutputRequest(string pageId,Guid formId, Guid formOutputId)
        {
            PageId = pageId;
            FormId = formId;
            FormOutputId = formOutputId;
        }

        public string PageId { get; }
        public Guid FormId { get; set; }
        public Guid FormOutputId { get; set; }
    }

    
}
