/*
 * Internal row shape for forms, with ids and timestamps kept as strings. Nested rejection and
 * payment rows sit alongside.
 */
namespace PriraTor.WebApps.Forms.Queries.Handlers
{
    internal class FormDto
    {
        public string Id { get; set; }

        public string CampaignId { get; set; }
        
        public string Token { get; set; }
        
        public string PageId { get; set; }
        
        public string Created { get; set; }
        
        public string Modified { get; set; }
        
        public string Email { get; set; }
        
        /// <summary>
        /// This uses the FormStatus type from ReadModel.Dtos, not Queries.FormStatus, so mapping
        /// between the two must convert.
        /// </summary>
        public ReadModel.Dtos.FormStatus Status { get; set; }
        
        public RejectionDto Rejection { get; set; }
        
        public PaymentDto Payment { get; set; }
        
        public string UserId { get; set; }
    }
}
