/*
 * Records who rejected a form, their comments, and when.
 */
namespace PriraTor.WebApps.Forms.Models
{
    public class RejectionModel
    {
        public string? UserId { get; set; }
        public string? Comments { get; set; }
        public DateTimeOffset Timestamp { get; set; }
    }
}
