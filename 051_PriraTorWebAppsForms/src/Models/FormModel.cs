/*
 * Holds a form as the web layer sees it: status, token, page, campaign, timestamps, and its
 * optional submission, contact, rejection, payment and outputs.
 */
using PriraTor.WebApps.Forms.Submissions.Queries;

namespace PriraTor.WebApps.Forms.Models
{
    public class FormModel : IForm
    {
        public Guid Id { get; set; }
        public FormStatus Status { get; set; }
        public string? Token { get; set; }
        public string? PageId { get; set; }
        /// <summary>
        /// Submission is filled from the DTO mapping like the other
        /// members.
        /// </summary>
        public SubmissionModel? Submission { get; set; }
        /// <summary>
        /// Built by the mapper from the DTO's UserId and Email, so it is set even when both are
        /// null.
        /// </summary>
        public FormContactModel? Contact { get; set; }
        public RejectionModel? Rejection { get; set; }
        /// <summary>
        /// Copied by the mapper from the submission's payment, so it stays null whenever Submission
        /// is null.
        /// </summary>
        public PaymentModel? Payment { get; set; }
        public Guid? CampaignId { get; set; }
        public DateTimeOffset Created { get; set; }
        public DateTimeOffset Modified { get; set; }
        public string? User { get; set; }
        public Guid? SubmissionId { get; set; }
        /// <summary>
        /// One entry per output produced for this form.
        /// </summary>
        public List<FormOutputModel>? Outputs { get; set; }
    }
}
