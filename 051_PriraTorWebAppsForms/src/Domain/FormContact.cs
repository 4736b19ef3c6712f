/*
 * Holds a form contact's email and user id, which can be written only within this assembly.
 */
namespace PriraTor.WebApps.Forms.Domain;

public class FormContact
{
    public string Email { get; internal set; }
    public string UserId { get; internal set; }
}
