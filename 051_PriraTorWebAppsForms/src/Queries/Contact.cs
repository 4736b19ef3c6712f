/*
 * Read-side contact details of a form: user id and email.
 */
namespace PriraTor.WebApps.Forms.Queries
{
    public class Contact
    {
        public string UserId { get; set; }
        public string Email { get; set; }
    }
}
