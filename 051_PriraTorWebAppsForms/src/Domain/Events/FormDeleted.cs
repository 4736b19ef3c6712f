/*
 * Domain event for deleting a form, carrying a user id; the parameterless constructor passes null.
 */
using PriraTor.WebApps.Common.Domain;

namespace PriraTor.WebApps.Forms.Domain.Events;

public class FormDeleted(string userId) : DomainEvent
{
    public string UserId { get; set; } = userId;

    public FormDeleted() : this(null)
    {
    }
}
