/*
 * MediatR request answered with an array of FormSummary for the saved forms of one page.
 */
using PriraTor.WebApps.App.Forms.API.Models;
using MediatR;

namespace PriraTor.WebApps.App.Forms.API.Requests
{
  public class GetSavedFormsRequest : IRequest<FormSummary[]>
  {
    public string PageId { get; }

    public GetSavedFormsRequest(string pageId)
    {
      PageId = pageId;
    }
  }
}
