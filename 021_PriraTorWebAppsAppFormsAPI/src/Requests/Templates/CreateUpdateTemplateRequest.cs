/*
 * MediatR request with no response that carries a page id and a form template model.
 * CreateUpdateTemplateRequestHandler saves the model, either as a new template or over an existing
 * one.
 */
using PriraTor.WebApps.App.Forms.API.Models.Templates;
using MediatR;

namespace PriraTor.WebApps.App.Forms.API.Requests.Templates
{
  public class CreateUpdateTemplateRequest : IRequest
  {
    public string PageId { get; }
    public FormTemplateModel Template { get; set; }

    public CreateUpdateTemplateRequest(string pageId, FormTemplateModel template)
    {
      PageId = pageId;
      Template = template;
    }
  }
}
