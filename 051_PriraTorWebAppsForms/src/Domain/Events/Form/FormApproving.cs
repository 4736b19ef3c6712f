/*
 * Domain event for a form being approved, carrying a user id that stays null unless it is passed
 * to the constructor.
 */
using PriraTor.WebApps.Common.Domain;

namespace PriraTor.WebApps.Forms.Domain.Events.Form;

public class FormApproving : DomainEvent
{
    public string UserId { get; set; }
    
    public FormApproving()
    {
    }

    public FormApproving(string userId)
    {
        UserId = userId;
    }
}
