/*
 * Holds a form submission: time, user, status, optional payment id, and a link back to its form
 * model.
 */
using PriraTor.WebApps.Forms.Domain.Entities;

using SubmissionStatus = PriraTor.WebApps.Forms.Domain.Entities.SubmissionStatus;

namespace PriraTor.WebApps.Forms.Models
{
    public class SubmissionModel : PriraTor.WebApps.Forms.Submissions.Queries.ISubmission
    {
        public Guid Id { get; set; }
        public DateTimeOffset Timestamp { get; set; }
        public string? User { get; set; }
        public FormModel? Form { get; set; }
        public SubmissionStatus Status { get; set; }
        public Guid? PaymentId { get; set; }
    }
}
