/*
 * Asks, by form id, for a ReviewFormResponse, which bundles page, session, review and form models.
 * ReviewModel declares no members.
 */
using PriraTor.WebApps.Forms.Forms;
using PriraTor.WebApps.Web.Models.Apps.Forms;
using MediatR;

namespace PriraTor.WebApps.Web.Requests.Apps.Forms;

public class ReviewFormRequest : IRequest<ReviewFormResponse>
{
    public Guid FormId { get;  }

    public ReviewFormRequest(Guid formId)
    {
        FormId = formId;
    }
}

public class ReviewFormResponse
{
   public PageModel Page { get; set; } 
   public SessionModel Session { get; set; } 
   public ReviewModel Review { get; set; } 
   public FormModel Form { get; set; }
}

public class ReviewModel
{
}
