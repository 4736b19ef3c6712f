/*
 * MediatR request with no response carrying a page id and an uploaded template file as an ASP.NET
 * Core IFormFile.
 */
using MediatR;
using Microsoft.AspNetCore.Http;

namespace PriraTor.WebApps.App.Forms.API.Requests.Templates
{
  public class UploadTemplateRequest : IRequest
  {
    public string PageId { get; }
    public IFormFile TemplateFile { get; set; }

    public UploadTemplateRequest(string pageId, IFormFile templateFile)
    {
      PageId = pageId;
      TemplateFile = templateFile;
    }
  }
}
