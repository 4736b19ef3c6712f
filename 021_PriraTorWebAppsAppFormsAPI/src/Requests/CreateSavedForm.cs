/*
 * MediatR request answered with a SavedForm, bundling the target page id, the saved-form payload
 * and the caller's principal.
 */
using PriraTor.WebApps.App.Forms.API.Models;
using MediatR;
using System.Security.Principal;

namespace PriraTor.WebApps.App.Forms.API.Requests
{
  public class CreateSavedForm : IRequest<SavedForm>
  {
    public string PageId { get; }
    public SavedFormPayload Payload { get; }
    public IPrincipal User { get; }

    public CreateSavedForm(string pageId, SavedFormPayload payload, IPrincipal user)
    {
      PageId = pageId;
      Payload = payload;
      User = user;
    }
  }
}
