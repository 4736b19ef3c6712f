/*
 * MediatR request answered with an array of Link for one page id, carrying the caller's principal
 * alongside it.
 */
using PriraTor.WebApps.App.Forms.API.Models;
using MediatR;
using Newtonsoft.Json;
using System.Security.Principal;

namespace PriraTor.WebApps.App.Forms.API.Requests
{
  public class GetPageLinks : IRequest<Link[]>
  {
    public string PageId { get; }
    public IPrincipal User { get; }

    public GetPageLinks(string pageId, IPrincipal user)
    {
      PageId = pageId;
      User = user;
    }
  }
}
