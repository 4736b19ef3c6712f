/*
 * Carries a form's initial state: id, page, token, verification token and optional contact
 * details. Form copies these on creation and builds a contact only when Email or UserId is
 * non-null. Form.Create always passes a freshly generated GUID string as the verification token.
 */
using PriraTor.WebApps.Common.Domain;

namespace PriraTor.WebApps.Forms.Domain.Events.Form;

public class FormCreated : DomainEvent
{
    public FormCreated(Guid formId, string pageId, string token, string? verificationToken = null, string? email = null, string? userId = null)
    {
        FormId = formId;
        PageId = pageId;
        Token = token;
        VerificationToken = verificationToken;
        Email = email;
        UserId = userId;
    }

    public FormCreated()
    {
    }
    
    public Guid FormId { get; set; }

    public string? PageId { get; set; }

    public string? Token { get; set; }
    
    public string? VerificationToken { get; set; }
    
    public string? Email { get; set; }
    
    public string? UserId { get; set; }
}
