/*
 * MediatR request answered with a FormHistoryResponse for one form id, which stays settable after
 * construction.
 */
using PriraTor.WebApps.App.Forms.API.Models.History;
using MediatR;
using System;

namespace PriraTor.WebApps.App.Forms.API.Requests
{
  public class GetFormHistoryRequest : IRequest<FormHistoryResponse>
  {
    public Guid FormId { get; set; }

    public GetFormHistoryRequest(Guid formId)
    {
      FormId = formId;
    }
  }
}
