/*
 * MediatR request with no response naming the template to delete by page id and template id. Both
 * values stay settable.
 */
using MediatR;
using System;

namespace PriraTor.WebApps.App.Forms.API.Requests.Templates
{
  public class DeleteTemplateRequest : IRequest
  {
    public DeleteTemplateRequest(string pageId, Guid templateId)
    {
      PageId = pageId;
      TemplateId = templateId;
    }

    public string PageId { get; set; }
    public Guid TemplateId { get; set; }
  }
}
