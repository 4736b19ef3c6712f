/*
 * Holds the state of one output run of a form: status, optional start and finish times, and a
 * completion flag.
 */
namespace PriraTor.WebApps.Forms.Models
{
    public class FormOutputModel
    {
        public Guid Id { get; set; }
        public Guid OutputId { get; set; }
        public FormOutputModelStatus Status { get; set; }
        public DateTimeOffset? Started { get; set; }
        public DateTimeOffset? Finished { get; set; }
        public bool Completed { get; set; }
    }
}
