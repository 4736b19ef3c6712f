/*
 * Domain event for a form approval that carries an optional user id, which stays null unless one
 * is passed.
 */
using PriraTor.WebApps.Common.Domain;

namespace PriraTor.WebApps.Forms.Domain.Events.Form;

public class FormApproved : DomainEvent
{
    public FormApproved()
    {
    }

    public FormApproved(string userId = null)
    {
        UserId = userId;
    }
    
    public string UserId { get; set; }
}
