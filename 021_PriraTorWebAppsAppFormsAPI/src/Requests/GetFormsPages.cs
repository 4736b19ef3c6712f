/*
 * MediatR request with no parameters, answered with an array of FormsPage.
 */
using PriraTor.WebApps.App.Forms.API.Models;
using MediatR;

namespace PriraTor.WebApps.App.Forms.API.Requests
{
  public class GetFormsPages : IRequest<FormsPage[]>
  {
  }
}
