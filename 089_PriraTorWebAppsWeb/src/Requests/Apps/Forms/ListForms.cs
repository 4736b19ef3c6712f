using System.Security.Principal;
using PriraTor.WebApps.Web.Models.Apps.Forms;
using MediatR;

namespace PriraTor.WebApps.Web.Requests.Apps.Forms;

public class ListForms : IRequest<ListModel>
{
}
