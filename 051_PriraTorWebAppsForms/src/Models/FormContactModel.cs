/*
 * Holds the contact user id and email of a form, both optional.
 */
using PriraTor.WebApps.Forms.Submissions.Queries;

namespace PriraTor.WebApps.Forms.Models
{
    public class FormContactModel : IFormContact
    {
        public string? UserId { get; set; }
        public string? Email { get; set; }
    }
}
