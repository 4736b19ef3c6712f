/*
 * MediatR request answered with a FormStatusModel for a session on a page, with an optional form
 * id. Its fields are readonly and set only by the constructor.
 */
using PriraTor.WebApps.App.Forms.API.Models;
using MediatR;
using System;

namespace PriraTor.WebApps.App.Forms.API.Requests
{
  public class GetFormStatusRequest : IRequest<FormStatusModel>
  {
    public readonly Guid SessionId;
    public readonly string PageId;
    public readonly Guid? FormId;

    public GetFormStatusRequest(string pageId, Guid sessionId, Guid? formId)
    {
      PageId = pageId;
      SessionId = sessionId;
      FormId = formId;
    }
  }
}
