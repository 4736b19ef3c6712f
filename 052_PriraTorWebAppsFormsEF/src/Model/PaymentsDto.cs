using System;

namespace PriraTor.WebApps.Forms.EF.Model;

/// <summary>
/// Row of the Payments read table.
/// </summary>
public class PaymentsDto
{
    public Guid Id { get; set; }

    public Guid? TransactionId { get; set; }

    public Guid SubmissionId { get; set; }

    public PaymentStatus Status { get; set; }
}
