using System;
using System.Collections.Generic;

namespace PriraTor.WebApps.Forms.EF.Model;

/// <summary>
/// Row of the Forms read table (written by the forms read projectors); holds the members that the read contexts and
/// the cloud licence statistics use.
/// </summary>
public class FormDto
{
    public Guid Id { get; set; }

    public string? Token { get; set; }

    public string PageId { get; set; }

    public string? UserId { get; set; }
    public string? Email { get; set; }

    public string? VerificationToken { get; set; }

    public FormStatusEnum Status { get; set; }

    public DateTimeOffset Created { get; set; }

    public DateTimeOffset Modified { get; set; }

    public Guid? CampaignId { get; set; }

    public CampaignDto? Campaign { get; set; }

    public Guid? RejectionId { get; set; }

    public RejectionDto? Rejection { get; set; }

    public Guid? SubmissionId { get; set; }

    public SubmissionDto? Submission { get; set; }

    public ICollection<FormOutputDto> Outputs { get; set; } = new List<FormOutputDto>();

    public ICollection<FormHistoryDto> History { get; set; } = new List<FormHistoryDto>();
}
