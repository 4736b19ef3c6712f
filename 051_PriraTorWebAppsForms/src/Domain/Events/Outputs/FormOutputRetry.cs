/*
 * Domain event for retrying a form output; its user id stays null when the parameterless
 * constructor is used.
 */
using PriraTor.WebApps.Common.Domain;

namespace PriraTor.WebApps.Forms.Domain.Events.Outputs;

public class FormOutputRetry : DomainEvent
{
    public string UserId { get; set; }

    public FormOutputRetry(string userId)
    {
        UserId = userId;
    }

    public FormOutputRetry()
    {
    }
}
