/*
 * A form's contact: the user id and the email address.
 */
namespace PriraTor.WebApps.Forms.Submissions.Queries;

public interface IFormContact
{
    string UserId { get; }
    
    string Email { get; }
}
