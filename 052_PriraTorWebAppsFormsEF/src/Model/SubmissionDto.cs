using System;

namespace PriraTor.WebApps.Forms.EF.Model;

/// <summary>
/// Row of the Submissions read table; the form points to it through FormDto.SubmissionId.
/// </summary>
public class SubmissionDto
{
    public Guid Id { get; set; }

    public Guid FormId { get; set; }

    public SubmissionStatus Status { get; set; }

    public Guid? PaymentId { get; set; }

    public PaymentsDto? Payment { get; set; }

    public string? UserId { get; set; }

    public DateTimeOffset Timestamp { get; set; }

    public string? SessionId { get; set; }

    public FormDto? Form { get; set; }
}
