/*
 * MediatR request with no response that names the saved form to delete by its id.
 */
using PriraTor.WebApps.App.Forms.API.Models;
using MediatR;
using System;

namespace PriraTor.WebApps.App.Forms.API.Requests
{
  public class DeleteSavedFormRequest : IRequest
  {
    public Guid FormId { get; }

    public DeleteSavedFormRequest(Guid formId)
    {
      FormId = formId;
    }

  }
}
