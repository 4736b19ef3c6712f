// Missing from the shipped part: the Submission row of the forms process-manager store, as the
// SQLite, SQL Server and schema repositories read and write it (ids as text, beside
// FormOutputProcessManagerDto and PaymentProcessManagerDto).
using PriraTor.WebApps.Forms.Domain.Entities;

namespace PriraTor.WebApps.Forms.Process_Managers.Shared;

public class SubmissionProcessManagerDto
{
    public string? Id { get; set; }
    public string? FormId { get; set; }
    public bool Completed { get; set; }
    public string? PaymentId { get; set; }
    public bool? AutomaticApproval { get; set; }
    public SubmissionStatus Status { get; set; }
    public bool? PaymentRequired { get; set; }
    public PaymentStatus? PaymentStatus { get; set; }
    public FormStatus FormStatus { get; set; }
    public string? SessionId { get; set; }
}
