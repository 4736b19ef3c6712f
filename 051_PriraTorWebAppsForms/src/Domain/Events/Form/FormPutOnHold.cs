/*
 * Records who put a form on hold. Form.Hold sets only UserId, so Comment stays null there.
 */
using PriraTor.WebApps.Common.Domain;

namespace PriraTor.WebApps.Forms.Domain.Events.Form;

public class FormPutOnHold : DomainEvent
{
    public FormPutOnHold()
    {
    }

    public string? UserId { get; set; }

    public string? Comment { get; set; }

    public FormPutOnHold(string userId)
    {
        UserId = userId;
    }
}
