/*
 * Read-side view of a form, giving typed ids and dates. It includes optional rejection, payment,
 * contact and campaign links.
 */
using System;

namespace PriraTor.WebApps.Forms.Queries
{
    public class Form
    {
        public Guid Id { get; set; }
        
        public string Token { get; set; }
        
        public string PageId { get; set; }

        public FormStatus Status { get; set; }
        
        /// <summary>
        /// Null when the form has no campaign.
        /// </summary>
        public Guid? CampaignId { get; set; }
        
        public DateTimeOffset Created { get; set; }
        
        public DateTimeOffset Modified { get; set; }
        
        public string User { get; set; }
        
        public Rejection Rejection { get; set; }
        
        public Payment Payment { get; set; }
        
        /// <summary>
        /// Null until the form is linked to a submission.
        /// </summary>
        public Guid? SubmissionId { get; set; }
        
        public Contact Contact { get; set; }
    }
}
