/*
 * Defines the request for a page's forms, with optional filters for campaign, status, text, user
 * and sort, plus paging. The result carries one page of form models, the total match count, and
 * the limit and offset that were applied.
 */
using PriraTor.WebApps.Forms.EF;
using PriraTor.WebApps.Forms.Models;
using MediatR;

namespace PriraTor.WebApps.Forms.Queries;

public class FormsQuery : IRequest<FormsQueryResult>
{
    public string PageId { get; }

    /// <summary>
    /// Outputs are loaded with each form unless a caller sets this to false.
    /// </summary>
    public bool IncludeOutput { get; set; } = true;

    public FormsQuery(string pageId)
    {
        PageId = pageId;
    }

    public Guid? CampaignId { get; set; }
    public EF.Model.FormStatusEnum[]? Status { get; set; }
    public bool IncludeCompleted { get; set; } 
    public long? Limit { get; set; }
    public long? Offset { get; set; }
    public string? FilterText { get; set; }
    public string? Token { get; set; }
    public string? Username { get; set; }
    public string? Sort { get; set; }
    public bool UsersForms { get; set; }
}

public class FormsQueryResult
{
    public long Total { get; set; }
    public long Offset { get; set; }
    public long Limit { get; set; }

    public System.Collections.Generic.IEnumerable<FormModel> Forms { get; set; } = null!;
}
