/*
 * MediatR request carrying the page id, field id and raw user text for an address lookup; its
 * handler answers with an ExecuteExternalApiResponse.
 */
using MediatR;
using System.ComponentModel.DataAnnotations;
using Response = PriraTor.WebApps.Web.Models.Shared.Fields.ExecuteExternalApiResponse;

namespace PriraTor.WebApps.Web.Requests.Fields
{
  public class ExecuteExternalApiRequest : IRequest<Response>
  {
    public string PageId { get; }
    public string FieldId { get; }
    public string Payload { get; }

    public ExecuteExternalApiRequest(string pageId, string fieldId, string payload)
    {
      this.PageId = pageId;
      this.FieldId = fieldId;
      this.Payload = payload;
    }
  }
}
