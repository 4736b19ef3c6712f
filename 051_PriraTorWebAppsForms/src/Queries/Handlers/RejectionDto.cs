/*
 * Rejection row shape, with ids and the timestamp all stored as strings before mapping to
 * Rejection.
 */
namespace PriraTor.WebApps.Forms.Queries.Handlers
{
    public class RejectionDto
    {
        public string Id { get; set; }
        
        public string Comments { get; set; }
        
        public string UserId { get; set; }
        
        public string FormId { get; set; }
        
        public string Timestamp { get; set; }
    }
}
