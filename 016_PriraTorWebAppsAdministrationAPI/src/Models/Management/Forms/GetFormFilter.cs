/*
 * Query filter for forms: optional campaign, date window, status set, text, token, user, pages,
 * sort and paging values.
 */
using System;

namespace PriraTor.WebApps.Administration.API.Models.Management.Forms;

public class GetFormFilter
{
    public Guid? CampaignId { get; set; }
    public DateTimeOffset? Before { get; set; }
    public DateTimeOffset? After { get; set; }
    public ManagementFormStatus[]? Status { get; set; }
    public string? FilterText { get; set; }
    public string? Token { get; set; }
    public string? Username { get; set; }
    public string[]? PageIds { get; set; }
    public string? Sort { get; set; }
    /// <summary>
    /// Paging defaults to 20 forms from offset 0; both stay nullable, so a caller can still send
    /// null.
    /// </summary>
    public int? Limit { get; set; } = 20;
    public int? Offset { get; set; } = 0;
}
