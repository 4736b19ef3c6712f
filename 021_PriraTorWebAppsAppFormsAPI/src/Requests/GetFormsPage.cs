/*
 * MediatR request answered with a FormsPage for one page id, carrying the caller's principal
 * alongside it.
 */
using PriraTor.WebApps.App.Forms.API.Models;
using MediatR;
using Newtonsoft.Json;
using System.Security.Principal;

namespace PriraTor.WebApps.App.Forms.API.Requests
{
  public class GetFormsPage : IRequest<FormsPage>
  {
    public string PageId { get; }
    public IPrincipal User { get; }

    public GetFormsPage(string pageId, IPrincipal user)
    {
      PageId = pageId;
      User = user;
    }
  }
}
