/*
 * Asks for a CssModel for the given id and user. Both values are set once, in the constructor.
 */
using System.Security.Principal;
using PriraTor.WebApps.Web.Models.Apps.Forms;
using MediatR;
// ReSharper disable NotAccessedPositionalProperty.Local

namespace PriraTor.WebApps.Web.Requests.Apps.Forms;

public class GenerateCss : IRequest<CssModel>
{
    public string Id { get; }
    public IPrincipal User { get; }

    public GenerateCss(string id, IPrincipal user)
    {
        Id = id;
        User = user;
    }
}
